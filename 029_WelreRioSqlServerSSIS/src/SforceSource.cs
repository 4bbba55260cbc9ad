/*
 * Provides design-time support for a source component that reads records from a remote service
 * with SOQL queries. The designer keeps the mode and input type cached and refreshes the property
 * grid when either changes, so that only the properties for the current choice are shown. The
 * general page copies component properties into its controls the first time it loads and writes
 * them back on save. On save it compares a snapshot of the input settings taken before and after
 * to decide whether output metadata must be rebuilt. It also fills the preview page by running the
 * statement limited to 200 rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.Sforce.Service;
using WelreRio.SqlServer.SSIS.Design;

namespace WelreRio.SqlServer.SSIS
{
	#region Designer

	sealed class SforceSourceDesigner : BaseComponentDesigner
	{
		/// <summary>
		/// Cached so that OnComponentChanged can compare old and new values and refresh the
		/// property grid only when they differ.
		/// </summary>
		SforceSource.InputTypes m_InputType;
		SforceSource.ModeTypes m_ModeType;

		public SforceSourceDesigner() : base()
		{
		}

		/// <summary>
		/// InputType gets RefreshPropertiesAttribute.All so that the grid re-reads all properties
		/// when it changes, and SoqlStatement gets a text-dialog editor.
		/// </summary>
		protected override void Initialize(IDTSComponentMetaData100 dtsComponentMetaData)
		{
			base.Initialize (dtsComponentMetaData);

			ArrayList array = new ArrayList(1);
			array.Add(System.ComponentModel.RefreshPropertiesAttribute.All);
			CustomAttributes[PropertyNames.InputType] = array;

			array = new ArrayList(1);
			array.Add(new Attributes.TextDialogAttribute(Res.SforceSource.StatementTitle, null, CommonProperties.SQLStatement));
			CustomAttributes[PropertyNames.SoqlStatement] = array;

			m_InputType = (SforceSource.InputTypes)GetProperty(dtsComponentMetaData, PropertyNames.InputType);

			m_ModeType = GetMode(dtsComponentMetaData);
		}

		protected override void OnComponentChanged(object sender, System.ComponentModel.Design.ComponentChangedEventArgs e)
		{
			base.OnComponentChanged (sender, e);

			// The handler runs for changes to any component, so only changes to this designer's
			// own component are considered.
			if(e.Component == Component)
			{
				SforceSource.ModeTypes oldModeType = m_ModeType;
				SforceSource.ModeTypes newModeType = GetMode(DtsComponentObject);
				if (oldModeType != newModeType)
				{
					// Refresh makes the grid query properties again, which runs
					// PreFilterProperties and with it ShowProperties for the new mode.
					System.ComponentModel.TypeDescriptor.Refresh(Component);
					m_ModeType = newModeType ;
				}
				SforceSource.InputTypes oldInputType = m_InputType;
				SforceSource.InputTypes newInputType = (SforceSource.InputTypes)GetProperty(DtsComponentObject, PropertyNames.InputType);
				if (oldInputType != newInputType)
				{
					System.ComponentModel.TypeDescriptor.Refresh(Component);
					m_InputType = newInputType ;
				}
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// Both values are read again here because the grid can ask for properties without a
			// preceding change event.
			m_ModeType = GetMode(DtsComponentObject);
			m_InputType = (SforceSource.InputTypes)GetProperty(DtsComponentObject, PropertyNames.InputType);

			ShowProperties();

			base.PreFilterProperties (properties);
		}

		protected void ShowProperties()
		{
			ShowProperty(PropertyNames.LoadCommitSize, m_ModeType == SforceSource.ModeTypes.Sync);
			ShowProperty(PropertyNames.TableOrView, m_InputType == SforceSource.InputTypes.TableOrView);
			ShowProperty(PropertyNames.SoqlStatement, m_InputType == SforceSource.InputTypes.SqlCommand);
			// CommonProperties.SQLStatement holds the custom object name (see GetCustomObject), so
			// it belongs with the object input, not with the statement input.
			ShowProperty(CommonProperties.SQLStatement, m_InputType == SforceSource.InputTypes.TableOrView);
		}

		SforceSource.ModeTypes GetMode(IDTSComponentMetaData100 dtsComponentMetaData)
		{
			// A missing Mode property (null) falls back to Sync.
			SforceSource.ModeTypes mode = SforceSource.ModeTypes.Sync;
			object modeType = GetProperty(dtsComponentMetaData, PropertyNames.Mode);
			if (modeType != null)
				mode = (SforceSource.ModeTypes)modeType;

			return mode;
		}
	}

	#endregion

	#region General Page

	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/salesforce-source")]
	sealed class SforceSourceGeneralPage : BaseDataFlowComponentPage
	{
		Label lblConnection;
		ConnectionSelector cboConnection;
		Button btnNewConnection;
		ComboBox cboTableOrView;
		GroupBox gbMain;

		Label lblCommitSize;
		NumericUpDown nudCommitSize;

		GroupBox gbInput;
		RadioButton rdInputObject;
		RadioButton rdInputStatement;
		EditBox txtCommand;
		TextBox txtCustomObject;
		Label lblCustomObject;

		RadioButton rdModeSync;
		RadioButton rdModeAsync;

		GroupBox groupBox1;
		CheckBox chkUseQueryAll;

		/// <summary>
		/// Set on save when any input setting changed. LoadPreview reads it to reset stale preview
		/// data, and LoadData clears it.
		/// </summary>
		bool needMetadataRefresh;

		public SforceSourceGeneralPage() : base()
		{
			InitializeComponent();

			// Save order is connection, mode, batch size, include-deleted, then input settings. If
			// any step throws, the page is shown again with the error and false is returned.
			SavePageState += delegate
			{
				bool returnValue = true;
				using (Microsoft.DataWarehouse.Controls.WaitCursor wait = new Microsoft.DataWarehouse.Controls.WaitCursor())
				{
					try
					{
						Connection = cboConnection.Text;

						if (rdModeSync.Checked) { SetMode(SforceSource.ModeTypes.Sync); }
						else if (rdModeAsync.Checked) { SetMode(SforceSource.ModeTypes.Async); }

						SetLoadCommitSize((int)nudCommitSize.Value);
						SetUseQueryAll(chkUseQueryAll.Checked);

						// check for changed properties
						string checkCommandBefore = string.Join(Constants.FieldDelimiter,
							new string[]{ 
								GetInputType().ToString(),
								GetTableOrView(),
								GetSoqlStatement(),
								GetCustomObject()
							});

						// Only the fields of the checked input are written, so the values of the
						// other input stay stored and still take part in the comparison.
						if (rdInputObject.Checked)
						{
							SetInputType(SforceSource.InputTypes.TableOrView);
							SetTableOrView(cboTableOrView.Text);
							SetCustomObject(txtCustomObject.Text);
						}
						else if (rdInputStatement.Checked)
						{
							SetInputType(SforceSource.InputTypes.SqlCommand);
							SetSoqlStatement(txtCommand.Text);
						}

						// check for changed properties
						string checkCommandAfter = string.Join(Constants.FieldDelimiter,
							new string[]{ 
								GetInputType().ToString(),
								GetTableOrView(),
								GetSoqlStatement(),
								GetCustomObject()
							});
						needMetadataRefresh = (checkCommandAfter != checkCommandBefore);
						// An output with no columns, such as on the first save, is refreshed even
						// when nothing changed.
						if (GetOutput().OutputColumnCollection.Count == 0 || needMetadataRefresh)
						{
							// Click on Refresh button
							SetupMetadata(true);
						}
					}
					catch (Exception ex)
					{
						ShowPage();
						DisplayErrorMessage(ex);
						returnValue = false;
					}
				}
				return returnValue;
			};

			VisibleChanged += new EventHandler(SalesforceSourceGeneralPage_VisibleChanged);
		}

		void SalesforceSourceGeneralPage_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				// Fit the object list to its widest item.
				FitTableOrViewWidth();
			}
		}

		#region PreviewPage implementation.

		// Provide a delegate for the PreviewPage to call us when it's ready for the data.
		public void LoadPreview(object sender, EventArgs e)
		{
			// Subscribed to PreviewPage.LoadPreview by the UI class, and any other sender is
			// ignored.
			PreviewPage previewPage = (sender as PreviewPage);
			if (previewPage == null) { return; }

			// Is an offline connection selected?
			if(cboConnection.IsSelectedConnectionOffline()) { return; }

			// The reset must come before the IsInitialized check, otherwise changed input would
			// keep showing the old preview.
			if (needMetadataRefresh)
				previewPage.Reset(); // invalidates preview metadata

			if (previewPage.IsInitialized) return; // Once only.

			using (Microsoft.DataWarehouse.Controls.WaitCursor wait = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
                    SforceService binding = (SforceService) ((ISforceConnection)GetConnection()).Connect();

					#region invoke query

					binding.QueryOptionsValue = new QueryOptions();
					// The batch size and the statement limit are both 200, so the preview needs a
					// single round trip.
					binding.QueryOptionsValue.batchSize = 200;
					binding.QueryOptionsValue.batchSizeSpecified = true;

					// The runtime component builds the statement to run, rather than the page
					// reading its SoqlStatement property, so both input types are handled.
					string soql = (string) InvokeComponentMethod("GetSoqlStatement");
					soql = SforceSource.AddStatementLimit(soql, 200);
					// queryAll is used when the include-deleted box was saved as checked.
					QueryResult queryResult = GetUseQueryAll() ? binding.queryAll(soql) : binding.query(soql);
					if (queryResult.records == null || queryResult.records.Length == 0)
					{
						// This return is inside the try, so the finally block still calls
						// ProcessLoadedData and the page finishes as empty.
						return; // empty preview page
					}

					#endregion

					List<System.Tuple<string, Field>> fieldPaths = (List<System.Tuple<string, Field>>)InvokeComponentMethod("GetSoqlFields", queryResult);

					List<string> fieldValues = new List<string>();
					Hashtable indexLookupDictionary = new Hashtable();

					for (int i = 0; i < fieldPaths.Count; i++)
					{
                        string fieldPath = fieldPaths[i].Item1;
                        if(fieldPaths[i].Item2.soapType != soapType.Item10) //Avoid sObject fields into preview page
                        {
								// Column names use the index in fieldPaths while cells use the
								// position in fieldValues, so skipped fields leave gaps in the
								// names only.
								previewPage.AddColumn(String.Format("Column{0}", i), fieldPath);
								fieldValues.Add(fieldPath);
							string[] fields = fieldPath.Split('.');

							// Maps each shown column to the element of the first record whose
							// local name matches the first path segment, ignoring case. For
							// example, "Account.Name" is matched by an "account" element, and -1
							// means no match. Every row reuses these indexes from the first
							// record.
							indexLookupDictionary[fieldValues.Count - 1] = Array.FindIndex(
								queryResult.records[0].Any,
								element => fields[0].Equals(
									element.LocalName,
									StringComparison.OrdinalIgnoreCase));
                        }
                    }

					#region iterate through the records

					int numRecords = queryResult.records.Length;
					for (int rowIndex = 0; rowIndex < numRecords; rowIndex++)
					{
						DataGridViewRow row = previewPage.AddRow();

						sObject record = queryResult.records[rowIndex];
						for (int colIndex = 0; colIndex < fieldValues.Count; colIndex++)
						{
							string fieldPath = fieldValues[colIndex];

							int fieldIndex = (int)indexLookupDictionary[colIndex];

							// With no matching element, the cell stays empty.
							if (fieldIndex != -1)
							{
								XmlElement fieldNode = record.Any[fieldIndex];
                                //Check for sf:Id
                                if (fieldNode.Attributes["type"]?.Value == "xsd:ID")
                                {
                                    // Values typed xsd:ID are not shown.
                                    row.Cells[colIndex].Value = "(hidden)";
                                }
                                else
                                {
                                    // The full path is passed so that GetFieldValue can walk
                                    // nested elements from the top-level node.
                                    string value = SforceSource.GetFieldValue(fieldNode, fieldPath.Split('.'));

                                    row.Cells[colIndex].Value = (value);
                                }
							}
						}
					}

					#endregion
				}
				catch (Exception ex)
				{
					DisplayErrorMessage(ex);
				}
				finally
				{
					previewPage.ProcessLoadedData(true);
				}
			}
		}

		#endregion

		#region Properties

		private SforceSource.InputTypes GetInputType()
		{
			// When the property is unset, the default is the object input.
			return (SforceSource.InputTypes)GetPropertyAsInt(PropertyNames.InputType, (int)SforceSource.InputTypes.TableOrView);
		}

		private void SetInputType(SforceSource.InputTypes type)
		{
			SetProperty(PropertyNames.InputType, type);
		}

		private string GetTableOrView()
		{
			return GetPropertyAsString(PropertyNames.TableOrView);
		}

		private void SetTableOrView(string value)
		{
			SetProperty(PropertyNames.TableOrView, value);
		}

		private string GetSoqlStatement()
		{
			return GetPropertyAsString(PropertyNames.SoqlStatement);
		}

		private void SetSoqlStatement(string value)
		{
			SetProperty(PropertyNames.SoqlStatement, value);
		}

		private int GetBatchSize()
		{
			// When the property is unset, the default batch size is 200.
			return GetPropertyAsInt(PropertyNames.LoadCommitSize, 200);
		}

		private void SetLoadCommitSize(int value)
		{
			SetProperty(PropertyNames.LoadCommitSize, value);
		}

		private bool GetUseQueryAll()
		{
			return GetPropertyAsBool(PropertyNames.UseQueryAll, false);
		}

		private void SetUseQueryAll(bool value)
		{
			SetProperty(PropertyNames.UseQueryAll, value);
		}

		private string GetCustomObject()
		{
			// The custom object name is stored under CommonProperties.SQLStatement.
			return GetPropertyAsString(CommonProperties.SQLStatement);
		}

		private void SetCustomObject(string value)
		{
			SetProperty(CommonProperties.SQLStatement, value);
		}

		private SforceSource.ModeTypes GetMode()
		{
			return (SforceSource.ModeTypes)GetPropertyAsInt(PropertyNames.Mode,
				(int)SforceSource.ModeTypes.Sync);
		}

		private void SetMode(SforceSource.ModeTypes type)
		{
			SetProperty(PropertyNames.Mode, type);
		}

		#endregion

		#region Designer generated code

		/// <summary>
		/// The input group, object list, name box and statement editor start disabled. LoadData and
		/// the radio-button handlers enable them.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblConnection = new System.Windows.Forms.Label();
			this.cboConnection = new WelreRio.SqlServer.SSIS.ConnectionSelector();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.cboTableOrView = new System.Windows.Forms.ComboBox();
			this.gbMain = new System.Windows.Forms.GroupBox();
			this.lblCommitSize = new System.Windows.Forms.Label();
			this.nudCommitSize = new System.Windows.Forms.NumericUpDown();
			this.gbInput = new System.Windows.Forms.GroupBox();
			this.txtCustomObject = new System.Windows.Forms.TextBox();
			this.rdInputStatement = new System.Windows.Forms.RadioButton();
			this.txtCommand = new WelreRio.SqlServer.SSIS.EditBox();
			this.rdInputObject = new System.Windows.Forms.RadioButton();
			this.lblCustomObject = new System.Windows.Forms.Label();
			this.rdModeSync = new System.Windows.Forms.RadioButton();
			this.rdModeAsync = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkUseQueryAll = new System.Windows.Forms.CheckBox();
			this.gbMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudCommitSize)).BeginInit();
			this.gbInput.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Location = new System.Drawing.Point(6, 20);
			this.lblConnection.Name = "lblConnection";
			this.lblConnection.Size = new System.Drawing.Size(65, 13);
			this.lblConnection.TabIndex = 1;
			this.lblConnection.Text = "Connection:";
			// 
			// cboConnection
			// 
			this.cboConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboConnection.FormattingEnabled = true;
			this.cboConnection.Location = new System.Drawing.Point(70, 17);
			this.cboConnection.Name = "cboConnection";
			this.cboConnection.Size = new System.Drawing.Size(225, 21);
			this.cboConnection.TabIndex = 2;
			this.cboConnection.SelectedIndexChanged += new System.EventHandler(this.cboConnection_SelectedIndexChanged);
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
			// cboTableOrView
			// 
			this.cboTableOrView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTableOrView.Enabled = false;
			this.cboTableOrView.FormattingEnabled = true;
			this.cboTableOrView.Location = new System.Drawing.Point(62, 19);
			this.cboTableOrView.Name = "cboTableOrView";
			this.cboTableOrView.Size = new System.Drawing.Size(145, 21);
			this.cboTableOrView.TabIndex = 13;
			this.cboTableOrView.SelectedIndexChanged += cboTableOrView_SelectedIndexChanged;
			// 
			// gbMain
			// 
			this.gbMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbMain.Controls.Add(this.cboConnection);
			this.gbMain.Controls.Add(this.lblConnection);
			this.gbMain.Controls.Add(this.btnNewConnection);
			this.gbMain.Location = new System.Drawing.Point(0, 0);
			this.gbMain.Name = "gbMain";
			this.gbMain.Size = new System.Drawing.Size(370, 45);
			this.gbMain.TabIndex = 0;
			this.gbMain.TabStop = false;
			this.gbMain.Text = "Salesforce";
			// 
			// lblCommitSize
			// 
			this.lblCommitSize.AutoSize = true;
			this.lblCommitSize.Location = new System.Drawing.Point(177, 59);
			this.lblCommitSize.Name = "lblCommitSize";
			this.lblCommitSize.Size = new System.Drawing.Size(59, 13);
			this.lblCommitSize.TabIndex = 7;
			this.lblCommitSize.Text = "Batch size:";
			// 
			// nudCommitSize
			// 
			this.nudCommitSize.Location = new System.Drawing.Point(235, 57);
			this.nudCommitSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudCommitSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudCommitSize.Name = "nudCommitSize";
			this.nudCommitSize.Size = new System.Drawing.Size(55, 21);
			this.nudCommitSize.TabIndex = 8;
			this.nudCommitSize.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// gbInput
			// 
			this.gbInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.gbInput.Controls.Add(this.txtCustomObject);
			this.gbInput.Controls.Add(this.rdInputStatement);
			this.gbInput.Controls.Add(this.txtCommand);
			this.gbInput.Controls.Add(this.cboTableOrView);
			this.gbInput.Controls.Add(this.rdInputObject);
			this.gbInput.Controls.Add(this.lblCustomObject);
			this.gbInput.Enabled = false;
			this.gbInput.Location = new System.Drawing.Point(0, 106);
			this.gbInput.Name = "gbInput";
			this.gbInput.Size = new System.Drawing.Size(370, 297);
			this.gbInput.TabIndex = 10;
			this.gbInput.TabStop = false;
			this.gbInput.Text = "Fetch options";
			// 
			// txtCustomObject
			// 
			this.txtCustomObject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCustomObject.Enabled = false;
			this.txtCustomObject.Location = new System.Drawing.Point(245, 20);
			this.txtCustomObject.Name = "txtCustomObject";
			this.txtCustomObject.Size = new System.Drawing.Size(115, 21);
			this.txtCustomObject.TabIndex = 15;
			// 
			// rdInputStatement
			// 
			this.rdInputStatement.AutoSize = true;
			this.rdInputStatement.Location = new System.Drawing.Point(10, 45);
			this.rdInputStatement.Name = "rdInputStatement";
			this.rdInputStatement.Size = new System.Drawing.Size(79, 17);
			this.rdInputStatement.TabIndex = 16;
			this.rdInputStatement.TabStop = true;
			this.rdInputStatement.Text = "Query object";
			this.rdInputStatement.UseVisualStyleBackColor = true;
			this.rdInputStatement.CheckedChanged += new System.EventHandler(this.OnRadioButtonChanged);
			// 
			// txtCommand
			// 
			this.txtCommand.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCommand.Enabled = false;
			this.txtCommand.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.txtCommand.Format = "SOQL";
			this.txtCommand.Location = new System.Drawing.Point(9, 62);
			this.txtCommand.MinimumSize = new System.Drawing.Size(300, 150);
			this.txtCommand.Name = "txtCommand";
			this.txtCommand.ShowFormat = false;
			this.txtCommand.Size = new System.Drawing.Size(351, 222);
			this.txtCommand.TabIndex = 17;
			// 
			// rdInputObject
			// 
			this.rdInputObject.AutoSize = true;
			this.rdInputObject.Location = new System.Drawing.Point(10, 20);
			this.rdInputObject.Name = "rdInputObject";
			this.rdInputObject.Size = new System.Drawing.Size(61, 17);
			this.rdInputObject.TabIndex = 11;
			this.rdInputObject.TabStop = true;
			this.rdInputObject.Text = "Custom";
			this.rdInputObject.UseVisualStyleBackColor = true;
			this.rdInputObject.CheckedChanged += new System.EventHandler(this.OnRadioButtonChanged);
			// 
			// lblCustomObject
			// 
			this.lblCustomObject.AutoSize = true;
			this.lblCustomObject.Location = new System.Drawing.Point(210, 22);
			this.lblCustomObject.Name = "lblCustomObject";
			this.lblCustomObject.Size = new System.Drawing.Size(35, 13);
			this.lblCustomObject.TabIndex = 14;
			this.lblCustomObject.Text = "Name:";
			// 
			// rdModeSync
			// 
			this.rdModeSync.AutoSize = true;
			this.rdModeSync.Location = new System.Drawing.Point(24, 18);
			this.rdModeSync.Name = "rdModeSync";
			this.rdModeSync.Size = new System.Drawing.Size(62, 17);
			this.rdModeSync.TabIndex = 5;
			this.rdModeSync.TabStop = true;
			this.rdModeSync.Text = "Standard";
			this.rdModeSync.UseVisualStyleBackColor = true;
			this.rdModeSync.CheckedChanged += new System.EventHandler(this.rdMode_CheckedChanged);
			// 
			// rdModeAsync
			// 
			this.rdModeAsync.AutoSize = true;
			this.rdModeAsync.Location = new System.Drawing.Point(100, 18);
			this.rdModeAsync.Name = "rdModeAsync";
			this.rdModeAsync.Size = new System.Drawing.Size(44, 17);
			this.rdModeAsync.TabIndex = 6;
			this.rdModeAsync.TabStop = true;
			this.rdModeAsync.Text = "Bulk";
			this.rdModeAsync.UseVisualStyleBackColor = true;
			this.rdModeAsync.CheckedChanged += new System.EventHandler(this.rdMode_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rdModeSync);
			this.groupBox1.Controls.Add(this.rdModeAsync);
			this.groupBox1.Location = new System.Drawing.Point(0, 51);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(165, 45);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Mode";
			// 
			// chkUseQueryAll
			// 
			this.chkUseQueryAll.AutoSize = true;
			this.chkUseQueryAll.Location = new System.Drawing.Point(180, 83);
			this.chkUseQueryAll.Name = "chkUseQueryAll";
			this.chkUseQueryAll.Size = new System.Drawing.Size(101, 17);
			this.chkUseQueryAll.TabIndex = 9;
			this.chkUseQueryAll.Text = "Include deleted";
			this.chkUseQueryAll.UseVisualStyleBackColor = true;
			// 
			// SforceSourceGeneralPage
			// 
			this.Controls.Add(this.chkUseQueryAll);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbInput);
			this.Controls.Add(this.nudCommitSize);
			this.Controls.Add(this.lblCommitSize);
			this.Controls.Add(this.gbMain);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Name = "SalesforceSourcePage";
			this.Size = new System.Drawing.Size(375, 405);
			this.gbMain.ResumeLayout(false);
			this.gbMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudCommitSize)).EndInit();
			this.gbInput.ResumeLayout(false);
			this.gbInput.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Validation

		protected override Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus ValidatePageInternal(out string message)
		{
			Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus returnValue =
				Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Valid;
			message = string.Empty;
			string violator = string.Empty;

			// A hidden page or an offline connection always passes. Otherwise the checks run in
			// order and the first failure sets the message.
			if(!Visible || cboConnection.IsSelectedConnectionOffline()) { 
				message = string.Empty;
				return Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Valid;
			}
			else if(string.IsNullOrEmpty(cboConnection.Text))
			{
				message = Res.Common.InvalidConnection;
				returnValue = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
			}
			else if (rdInputObject.Checked && string.IsNullOrEmpty(WindowsFormsUtils.GetSelectedText(cboTableOrView)))
			{
				message = Res.SforceSource.ObjectNotSpecified;
				returnValue = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
			}
			else if (rdInputStatement.Checked && string.IsNullOrEmpty(txtCommand.Text))
			{
				message = Res.SforceSource.StatementNotSpecified;
				returnValue = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
			}
            else if (rdInputStatement.Checked && rdModeAsync.Checked && !SforceSource.IsSoqlSupportedInBulk(txtCommand.Text, ref violator))
            {
                // The bulk check fills violator with the part of the statement it rejects, and
                // that part is shown in the message.
                message = string.Format(Res.SforceSource.BulkStatementNotSupported_1P, violator);
                returnValue = Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Fail;
            }


            return returnValue;
		}

		#endregion

		#region LoadData/SaveData

		protected override void LoadData()
		{
			// Controls are filled only once the hosting form is visible, and an earlier call does
			// nothing.
			if (!ParentForm.Visible)
			{
				// It's too early to initialize
				return;
			}

			try
			{
				#region One time initialization.
				// An empty connection list marks the first load, so controls are filled from
				// properties only once per page instance.
				if (cboConnection.Items.Count == 0)
				{
					PopulateConnectionsList();
					cboConnection.SelectByName(Connection);

					// Enable Table lookup if the Connection selected!
					gbInput.Enabled = !string.IsNullOrEmpty(cboConnection.Text);

					// Checking a mode button fires rdMode_CheckedChanged, which enables the batch
					// size box for Sync only.
					switch (GetMode())
					{
						case SforceSource.ModeTypes.Sync:
							rdModeSync.Checked = true;
							break;
						case SforceSource.ModeTypes.Async:
							rdModeAsync.Checked = true;
							break;
					}

					nudCommitSize.Value = GetBatchSize();
					chkUseQueryAll.Checked = GetUseQueryAll();

					PopulateTableOrViewNames();

					switch (GetInputType())
					{
						case SforceSource.InputTypes.TableOrView:
							rdInputObject.Checked = true;
							// The object list is filled just before, so the saved name can be
							// selected if it is among the listed objects.
							cboTableOrView.SelectedItem = GetTableOrView();
							txtCustomObject.Text = GetCustomObject();
							break;
						case SforceSource.InputTypes.SqlCommand:
							rdInputStatement.Checked = true;
							txtCommand.Text = GetSoqlStatement();
							break;
						default:
							break;
					}
				}
				#endregion

				// Cleared on every load so that the next preview reuses its data until a save
				// changes the input.
				needMetadataRefresh = false;

				txtCommand.Variables = GetVariables(true, null);

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;

			Visible = false;

			// on demand save
			return SavePage();
		}

		#endregion

		#region UI Event Handlers

		/// <summary>
		/// Choosing the same connection again does nothing. A new connection enables the input
		/// group and reloads the object names.
		/// </summary>
		private void cboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newConnection = cboConnection.Text;
			if (newConnection == Connection)
				return;

			Connection = newConnection;

			gbInput.Enabled = true;

			PopulateTableOrViewNames();

			FireValidationChangedEvent();
        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            // Only connection managers of type "SFDCConnection" are created and listed. After a
            // new one is created, the list is refilled and the new one is selected.
            Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = NewConnection("SFDCConnection");
            if (cm != null)
            {
                PopulateConnectionsList();
                cboConnection.SelectByName(cm.Name);
            }
        }

        private void PopulateConnectionsList()
        {
            cboConnection.SetConnections(GetConnectionsWithStatus("SFDCConnection"));
		}

		private void PopulateTableOrViewNames()
		{
			cboTableOrView.Items.Clear();
			cboTableOrView.Text = string.Empty;

            cboTableOrView.Items.AddRange(GetTables(GetTableOrView()));
			// The list is disabled when the connection returns no objects.
			cboTableOrView.Enabled = cboTableOrView.Items.Count > 0;

			FitTableOrViewWidth();
        }

		/// <summary>
		/// Resizes the object list to its widest item and moves the name label and box by the same
		/// delta. Example: with a width of 145 and a widest item of 185, delta is 40, so the label
		/// moves from 210 to 250 and the box from 245 to 285. The box width then becomes 370 - 285
		/// - 10 = 75.
		/// </summary>
		private void FitTableOrViewWidth()
		{
			if (cboTableOrView.Items.Count > 0)
			{
				int delta;
				using (System.Drawing.Graphics graphics = CreateGraphics())
				{
					delta = ComboBoxExtensions.WidthToFitAllItems(cboTableOrView, graphics) - cboTableOrView.Width;
				}

				cboTableOrView.Width += delta;
				lblCustomObject.Left += delta;
				txtCustomObject.Left += delta;
				txtCustomObject.Width = txtCustomObject.Parent.Width - txtCustomObject.Left - rdInputObject.Left;
			}
		}

        private void cboTableOrView_SelectedIndexChanged(object sender, EventArgs e)
        {
            FireValidationChangedEvent();
        }

		private void OnRadioButtonChanged(object sender, EventArgs e)
		{
			cboTableOrView.Enabled = txtCustomObject.Enabled = rdInputObject.Checked;
			txtCommand.Enabled = rdInputStatement.Checked;

			FireValidationChangedEvent();
		}

		private void rdMode_CheckedChanged(object sender, EventArgs e)
		{
			// Batch size is editable only in Sync (Standard) mode, which matches the designer
			// showing LoadCommitSize only for Sync.
			nudCommitSize.Enabled = rdModeSync.Checked;
		}

        #endregion
	}
	#endregion
}
