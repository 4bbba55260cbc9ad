/*
 * Provides the General tab of the MongoDB source editor. It loads the component's stored
 * connection, collection, filter or pipeline query, row limit, batch size and time-zone mode into
 * controls, validates them, and writes them back when the page is saved. LoadData fills the
 * connection list first, then the collection list through FillDatabases, then the query text and
 * numbers. The SavePageState handler reverses that path and calls SetupMetadata(true) only when
 * the key built by GetCacheKey differs from the one recorded earlier. One text box holds either a
 * filter or a pipeline, chosen by two radio buttons, and ignoreCheckChange lets code flip those
 * buttons without the conversion handler rewriting the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.com/ssis/mongodb-source")]
	internal sealed class MongoDbSourceGeneralPage : BaseDataFlowComponentPage
	{
		// UI elements
		private Label lblConnection;
		private ConnectionSelector cbConnection;
		private Button btConnectionAdd;
		private Label lblCollection;
		private ComboBox cbCollection;
		private Label lblFilter;
		private EditBox rtbFilter;
		private Label lblMaxRows;
		private NumericUpDown numMaxRows;
		private Label lblBatchSize;
		private NumericUpDown numBatchSize;
		private Label lblTimezoneProcessing;
		private ComboBox cbTimezoneProcessing;
		private RadioButton rbFilter;
		/// <summary>
		/// Its CheckedChanged handler converts the query text. Switching to pipeline wraps a filter
		/// such as {a:1} as [ {$match:{a:1}} ]. Switching back keeps the extracted filter when
		/// exactly one match is found, and otherwise asks; on No it re-toggles the button with
		/// ignoreCheckChange set.
		/// </summary>
		private RadioButton rbPipeline;

		/// <summary>
		/// When true, the next rbPipeline CheckedChanged event only clears this flag and leaves the
		/// text alone, so it must be set just before a programmatic toggle.
		/// </summary>
		private bool ignoreCheckChange = false;
		/// <summary>
		/// Key recorded at load or at the last metadata rebuild; saving compares against it to
		/// decide whether column metadata must be rebuilt.
		/// </summary>
		private string cacheKey = string.Empty;

		// Constructor
		public MongoDbSourceGeneralPage()
		{
			InitializeComponent();

			// Must follow InitializeComponent, because it fills cbTimezoneProcessing, which is
			// created there.
			InitializeData();

			// LoadData assigns stored values straight to Value, which throws outside these ranges;
			// the getter defaults of 0 rows and 500 per batch both fall inside.
			numMaxRows.Minimum = 0;
			numMaxRows.Maximum = int.MaxValue;

			numBatchSize.Minimum = 1;
			numBatchSize.Maximum = 5000;

			this.SavePageState += new SavePageStateEventHandler(MongoDbSourceGeneralPage_SavePageState);
		}

		// Properties
		private string Collection
		{
			get { return GetPropertyAsString(Res.MongoDbSource.Collection.hri()); }
			set { SetProperty(Res.MongoDbSource.Collection.hri(), value); }
		}

		private string Filter
		{
			get { return GetPropertyAsString(Res.MongoDbSource.Filter.hri()); }
			set { SetProperty(Res.MongoDbSource.Filter.hri(), value); }
		}

		private string Pipeline
		{
			get { return GetPropertyAsString(Res.MongoDbSource.Pipeline.hri()); }
			set { SetProperty(Res.MongoDbSource.Pipeline.hri(), value); }
		}

		private int MaxRows
		{
			get { return GetPropertyAsInt(Res.MongoDbSource.MaxRows.hri(), 0); }
			set { SetProperty(Res.MongoDbSource.MaxRows.hri(), (object)value); }
		}

		private int BatchSize
		{
			get { return GetPropertyAsInt(Res.MongoDbSource.BatchSize.hri(), 500); }
			set { SetProperty(Res.MongoDbSource.BatchSize.hri(), (object)value); }
		}

		private MongoDbSource.TimezoneProcessingMode TimezoneProcessing
		{
			// Stored as the enum's integer. LoadData and save map it directly to a list index, so
			// the enum values must run 0, 1, 2 and so on, in the order Enum.GetValues lists them.
			get { return (MongoDbSource.TimezoneProcessingMode)GetPropertyAsInt(Res.MongoDbSource.TimezoneProcessing.hri(), 0); }
			set { SetProperty(Res.MongoDbSource.TimezoneProcessing.hri(), (object)(int)value); }
		}

		// Methods
		private void InitializeComponent()
		{
			this.lblConnection = new Label();
			this.cbConnection = new ConnectionSelector();
			this.btConnectionAdd = new Button();
			this.lblCollection = new Label();
			this.cbCollection = new ComboBox();
			this.lblFilter = new Label();
			this.rtbFilter = new EditBox();
			this.lblMaxRows = new Label();
			this.numMaxRows = new NumericUpDown();
			this.numBatchSize = new NumericUpDown();
			this.lblBatchSize = new Label();
			this.cbTimezoneProcessing = new ComboBox();
			this.lblTimezoneProcessing = new Label();
			this.rbFilter = new RadioButton();
			this.rbPipeline = new RadioButton();
			(this.numMaxRows).BeginInit();
			(this.numBatchSize).BeginInit();
			this.SuspendLayout();
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Location = new System.Drawing.Point(0, 3);
			this.lblConnection.Name = Res.Common.Connection.hri();
			this.lblConnection.Size = new System.Drawing.Size(0x41, 0xd);
			this.lblConnection.TabIndex = 1;
			this.lblConnection.Text = Res.Common.Connection;
			// 
			// cbConnection
			// 
			this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbConnection.FormattingEnabled = true;
			this.cbConnection.Location = new System.Drawing.Point(60, 0);
			this.cbConnection.Name = Res.Common.Connections.hri();
			this.cbConnection.Size = new System.Drawing.Size(0xcb, 0x15);
			this.cbConnection.TabIndex = 2;
			this.cbConnection.SelectedIndexChanged += new EventHandler(this.cbConnection_SelectedIndexChanged);
			// 
			// btConnectionAdd
			// 
			this.btConnectionAdd.Location = new System.Drawing.Point(0x10d, 0);
			this.btConnectionAdd.Name = Res.Common.New.hri();
			this.btConnectionAdd.Size = new System.Drawing.Size(60, 16);
			this.btConnectionAdd.TabIndex = 3;
			this.btConnectionAdd.Text = Res.Common.New;
			this.btConnectionAdd.UseVisualStyleBackColor = true;
			this.btConnectionAdd.Click += new EventHandler(this.btConnectionAdd_Click);
			// 
			// lblCollection
			// 
			this.lblCollection.AutoSize = true;
			this.lblCollection.Location = new System.Drawing.Point(0, 0x1a);
			this.lblCollection.Name = Res.MongoDbSource.Collection.hri();
			this.lblCollection.Size = new System.Drawing.Size(0x39, 0xd);
			this.lblCollection.TabIndex = 4;
			this.lblCollection.Text = Res.MongoDbSource.Collection;
			// 
			// cbCollection
			// 
			this.cbCollection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbCollection.Enabled = false;
			this.cbCollection.FormattingEnabled = true;
			this.cbCollection.Location = new System.Drawing.Point(60, 0x17);
			this.cbCollection.Name = Res.MongoDbSource.CollectionList.hri();
			this.cbCollection.Size = new System.Drawing.Size(160, 0x15);
			this.cbCollection.TabIndex = 5;
			this.cbCollection.SelectedIndexChanged += delegate(object s, EventArgs e)
			{
				FireValidationChangedEvent();
			};
			// 
			// lblFilter
			// 
			this.lblFilter.AutoSize = true;
			this.lblFilter.Location = new System.Drawing.Point(0, 0x2e);
			this.lblFilter.Name = Res.MongoDbSource.Filter.hri();
			this.lblFilter.Size = new System.Drawing.Size(0x29, 0xd);
			this.lblFilter.TabIndex = 6;
			this.lblFilter.Text = Res.MongoDbSource.Filter;
			// 
			// rtbFilter
			// 
			this.rtbFilter.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.rtbFilter.Font = new System.Drawing.Font("微软雅黑", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rtbFilter.Format = string.Empty;
			this.rtbFilter.Location = new System.Drawing.Point(60, 60);
			this.rtbFilter.MinimumSize = new System.Drawing.Size(300, 130);
			this.rtbFilter.Name = Res.MongoDbSource.FilterList.hri();
			this.rtbFilter.ShowFormat = false;
			this.rtbFilter.Size = new System.Drawing.Size(0x15b, 139);
			this.rtbFilter.TabIndex = 8;
			// 
			// lblMaxRows
			// 
			this.lblMaxRows.AutoSize = true;
			this.lblMaxRows.Location = new System.Drawing.Point(0, 0xd3);
			this.lblMaxRows.Name = Res.MongoDbSource.MaxRows.hri();
			this.lblMaxRows.Size = new System.Drawing.Size(0x3b, 0xd);
			this.lblMaxRows.TabIndex = 8;
			this.lblMaxRows.Text = Res.MongoDbSource.MaxRows;
			// 
			// numMaxRows
			// 
			this.numMaxRows.Location = new System.Drawing.Point(0x3d, 0xcf);
			this.numMaxRows.Name = Res.MongoDbSource.MaxRowsList.hri();
			this.numMaxRows.Size = new System.Drawing.Size(60, 0x15);
			this.numMaxRows.TabIndex = 9;
			// 
			// numBatchSize
			// 
			this.numBatchSize.Location = new System.Drawing.Point(0x3d, 0xe9);
			this.numBatchSize.Name = Res.MongoDbSource.BatchSizeList.hri();
			this.numBatchSize.Size = new System.Drawing.Size(60, 0x15);
			this.numBatchSize.TabIndex = 11;
			// 
			// lblBatchSize
			// 
			this.lblBatchSize.AutoSize = true;
			this.lblBatchSize.Location = new System.Drawing.Point(0, 0xec);
			this.lblBatchSize.Name = Res.MongoDbSource.BatchSize.hri();
			this.lblBatchSize.Size = new System.Drawing.Size(66, 13);
			this.lblBatchSize.TabIndex = 10;
			this.lblBatchSize.Text = Res.MongoDbSource.BatchSize;
			// 
			// cbTimezoneProcessing
			// 
			this.cbTimezoneProcessing.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbTimezoneProcessing.FormattingEnabled = true;
			this.cbTimezoneProcessing.Location = new System.Drawing.Point(0x3d, 260);
			this.cbTimezoneProcessing.Name = Res.MongoDbSource.TimezoneProcessingList.hri();
			this.cbTimezoneProcessing.Size = new System.Drawing.Size(0x53, 0x15);
			this.cbTimezoneProcessing.TabIndex = 13;
			// 
			// lblTimezoneProcessing
			// 
			this.lblTimezoneProcessing.AutoSize = true;
			this.lblTimezoneProcessing.Location = new System.Drawing.Point(0, 0x107);
			this.lblTimezoneProcessing.Name = Res.MongoDbSource.TimezoneProcessing.hri();
			this.lblTimezoneProcessing.Size = new System.Drawing.Size(0x38, 13);
			this.lblTimezoneProcessing.TabIndex = 12;
			this.lblTimezoneProcessing.Text = Res.MongoDbSource.TimezoneProcessing;
			// 
			// rbFilter
			// 
			this.rbFilter.AutoSize = true;
			this.rbFilter.Checked = true;
			this.rbFilter.Location = new System.Drawing.Point(0x3c, 0x2c);
			this.rbFilter.Name = Res.MongoDbSource.Filter.hri();
			this.rbFilter.Size = new System.Drawing.Size(0x31, 0x11);
			this.rbFilter.TabIndex = 6;
			this.rbFilter.TabStop = true;
			this.rbFilter.Text = Res.MongoDbSource.Filter;
			this.rbFilter.UseVisualStyleBackColor = true;
			// 
			// rbPipeline
			// 
			this.rbPipeline.AutoSize = true;
			this.rbPipeline.Location = new System.Drawing.Point(0x69, 0x2c);
			this.rbPipeline.Name = Res.MongoDbSource.Pipeline.hri();
			this.rbPipeline.Size = new System.Drawing.Size(0x7b, 0x11);
			this.rbPipeline.TabIndex = 7;
			this.rbPipeline.Text = Res.MongoDbSource.Pipeline;
			this.rbPipeline.UseVisualStyleBackColor = true;
			this.rbPipeline.CheckedChanged += delegate(object s, EventArgs e)
			{
				if (ignoreCheckChange)
				{
					ignoreCheckChange = false;
					return;
				}

				var query = this.rtbFilter.Text.Trim();
				if (rbPipeline.Checked && query.Length > 0)
				{
					this.rtbFilter.Text = string.Format("[ {{$match:{0}}} ]", query);
				}
				else if (rbFilter.Checked && query.Length > 0)
				{
					int matchCount;
					var extracted = MongoDbSource.ExtractFilterFromPipeline(query, out matchCount);
					if (matchCount == 1 && extracted.Length > 0)
					{
						this.rtbFilter.Text = extracted;
					}
					else if (DialogResult.Yes == MessageBox.Show(
						"Switch back to filter mode? Only a trivial filter can be extracted from the query.",
						"Filter mode",
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question))
					{
						this.rtbFilter.Text = extracted;
					}
					else
					{
						ignoreCheckChange = true;
						rbPipeline.Checked = !rbPipeline.Checked;
						return;
					}
				}
			};
			// 
			// General page
			// 
			this.Controls.Add(this.rbPipeline);
			this.Controls.Add(this.rbFilter);
			this.Controls.Add(this.cbTimezoneProcessing);
			this.Controls.Add(this.lblTimezoneProcessing);
			this.Controls.Add(this.numBatchSize);
			this.Controls.Add(this.lblBatchSize);
			this.Controls.Add(this.numMaxRows);
			this.Controls.Add(this.lblMaxRows);
			this.Controls.Add(this.rtbFilter);
			this.Controls.Add(this.lblFilter);
			this.Controls.Add(this.cbCollection);
			this.Controls.Add(this.lblCollection);
			this.Controls.Add(this.cbConnection);
			this.Controls.Add(this.lblConnection);
			this.Controls.Add(this.btConnectionAdd);
			this.Font = new System.Drawing.Font("微软雅黑", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			this.Name = "MongoDbSourceGeneralPage";
			this.Size = new System.Drawing.Size(0x19a, 0x121);
			(this.numMaxRows).EndInit();
			(this.numBatchSize).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Checks the connection, then the collection, then the query syntax, and stops at the
		/// first error. The syntax validators report problems by throwing, and the exception
		/// message becomes the page message.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;

			if (string.IsNullOrEmpty(cbConnection.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}

			if (string.IsNullOrEmpty(cbCollection.Text))
			{
				message = Res.MongoDbSource.CollectionNotSpecified;
				return PageValidationStatus.Error;
			}

			var validationOk = true;
			try
			{
				if (this.rbPipeline.Checked)
				{
					MongoDbSource.ValidatePipelineJsonSyntax(this.rtbFilter.Text);
				}
				else
				{
					MongoDbSource.ValidateFilterSyntax(this.rtbFilter.Text);
				}
			}
			catch (Exception exc)
			{
				validationOk = false;
				message = exc.Message;
			}

			return validationOk ? PageValidationStatus.Success : PageValidationStatus.Error;

		}

		/// <summary>
		/// Does nothing while the parent form is hidden. Connections must be listed before one is
		/// selected. FillDatabases clears the collection list, so the collection is selected
		/// afterwards; if no collections come back, the stored name is added as the only item so it
		/// still shows.
		/// </summary>
		protected override void LoadData()
		{
			try
			{
				if (!ParentForm.Visible)
					return;

				InitializeConnections();

				cbConnection.SelectByName(Connection);

				FillDatabases();

				if (cbCollection.Items.Count > 0)
				{
					cbCollection.SelectedItem = this.Collection;
				}
				else if (!string.IsNullOrEmpty(this.Collection))
				{
					cbCollection.Items.Add(this.Collection);
					cbCollection.SelectedItem = this.Collection;
				}

				// A stored pipeline takes priority over the filter. ignoreCheckChange is set so
				// that checking rbPipeline does not wrap text that is already a pipeline in
				// another $match stage.
				if (Pipeline.Length > 0)
				{
					rtbFilter.Text = Pipeline;
					ignoreCheckChange = true;
					rbPipeline.Checked = true;
				}
				else
				{
					rtbFilter.Text = Filter;
				}

				numMaxRows.Value = MaxRows;
				numBatchSize.Value = BatchSize;
				cbTimezoneProcessing.SelectedIndex = (int)TimezoneProcessing;

				rtbFilter.Variables = GetVariables(true, null);

				// Taken after the stored values are read, so saving without changes does not
				// trigger a metadata rebuild.
				cacheKey = GetCacheKey();

				if (!string.IsNullOrEmpty(Pipeline))
					rbPipeline.Checked = true;

				FireValidationChangedEvent();
			}
			catch (Exception exc)
			{
				DisplayErrorMessage(exc);
			}
		}

		/// <summary>
		/// Joins the settings that shape the output with '|', e.g. conn|orders|{a:1}||500. MaxRows
		/// and the time-zone mode are left out, so changing only those never rebuilds metadata.
		/// </summary>
		private string GetCacheKey()
		{
			return string.Format("{0}|{1}|{2}|{3}|{4}",
				Connection,
				Collection,
				Filter,
				Pipeline,
				BatchSize);
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;

			Visible = false;

			// The page hides first; the result of SavePage decides what is returned.
			return SavePage();
		}

		/// <summary>
		/// Only the selected query kind keeps its text; the other property is cleared so that
		/// LoadData's Pipeline.Length check restores the right mode. On any exception the page is
		/// shown again, the error is displayed and false is returned.
		/// </summary>
		private bool MongoDbSourceGeneralPage_SavePageState(object sender, EventArgs e)
		{
			var saved = true;

			Microsoft.DataWarehouse.Controls.WaitCursor wc = new Microsoft.DataWarehouse.Controls.WaitCursor();

			try
			{
				Connection = cbConnection.Text;
				Collection = cbCollection.Text;

				if (rbPipeline.Checked)
				{
					this.Filter = string.Empty;
					this.Pipeline = this.rtbFilter.Text;
				}
				else
				{
					this.Filter = this.rtbFilter.Text;
					this.Pipeline = string.Empty;
				}

				MaxRows = (int)numMaxRows.Value;
				BatchSize = (int)numBatchSize.Value;
				TimezoneProcessing = (MongoDbSource.TimezoneProcessingMode)this.cbTimezoneProcessing.SelectedIndex;

				// The key is updated only after SetupMetadata returns, so if the rebuild throws,
				// the next save tries again.
				var currentKey = GetCacheKey();
				if (!string.IsNullOrEmpty(Connection) &&
					currentKey != cacheKey)
				{
					SetupMetadata(true);
					this.cacheKey = currentKey;
				}
			}
			catch (Exception exc)
			{
				saved = false;

				this.ShowPage();

				DisplayErrorMessage(exc);
			}
			finally
			{
				wc.Dispose();
			}

			return saved;
		}

		private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			string newConnection = cbConnection.Text;

			// Returns early when the text matches the stored Connection, so reselecting the stored
			// connection leaves the collection list intact.
			if (newConnection == Connection)
				return;

			// Stored at once, before FillDatabases lists collections for the new connection.
			Connection = newConnection;

			FillDatabases();

			FireValidationChangedEvent(); 
		}

		private void btConnectionAdd_Click(object sender, EventArgs e)
		{
			// Create a new Connection
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = NewConnection(Res.Common.ADO_NETConnManagerId);
			// A null manager means none was created; otherwise the list is rebuilt and the new one
			// is selected by name.
			if (cm != null)
			{
				// Add to the combobox
				InitializeConnections();

				// Select it
				cbConnection.SelectByName(cm.Name);
			}
		}

		private void InitializeConnections()
		{
			cbConnection.SetConnections(
				GetConnectionsWithStatus(Res.Common.ADO_NETConnManagerId));
		}

		private void InitializeData()
		{
			// Construct Timezone processing enumeration
			cbTimezoneProcessing.Items.Clear();
			foreach (var value in Enum.GetValues(typeof(MongoDbSource.TimezoneProcessingMode)))
			{
				cbTimezoneProcessing.Items.Add(value);
			}
		}

		/// <summary>
		/// Rebuilds the collection list from GetTables and disables the combo when nothing comes
		/// back; an empty Text then fails validation with CollectionNotSpecified.
		/// </summary>
		private void FillDatabases()
		{
			cbCollection.Items.Clear();
			cbCollection.Text = string.Empty;
			cbCollection.Items.AddRange(GetTables(this.Collection));
			cbCollection.Enabled = cbCollection.Items.Count > 0;
		}
	}
}
