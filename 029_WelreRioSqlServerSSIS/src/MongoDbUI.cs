/*
 * Provides the SSIS designer editors for a MongoDB connection manager and a MongoDB destination
 * component. The connection editor shows a dialog over the acquired connection object and writes
 * the result back into the connection manager. The destination editor builds a dialog from a
 * general settings page, a column mappings page and an error disposition page. The general page
 * copies component properties into its controls when loaded, and copies them back when saved or
 * hidden. It rebuilds output metadata only when a summary string of key settings changes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MongoDbConnectionManagerUI : ConnectionManagerUI
	{
		public MongoDbConnectionManagerUI()
		{
			
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return this.EditMain(parentWindow);
		}

		/// <summary>
		/// When a paste is in progress, returns true without naming the manager or opening a
		/// dialog, so the pasted settings stay as they are.
		/// </summary>
		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			if (UtilsUI.IsPasteActive(this.ServiceProvider))
			{
				return true;
			}
			UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.MongoDbDisplayName);
			return this.EditMain(parentWindow);
		}

		/// <summary>
		/// Returns true only when the dialog closes with OK. Cancel leaves the connection manager
		/// unchanged.
		/// </summary>
		private bool EditMain(IWin32Window parentWindow)
		{
			bool flag = false;
			using (MongoDbConnectionManagerForm mongoDbConnectionManagerForm = new MongoDbConnectionManagerForm(this.ConnectionManager, this.ServiceProvider))
			{
				// The form edits the live connection object from the manager. Its connection
				// string and passwords are read back from that object after OK.
				mongoDbConnectionManagerForm.Connection = (WelreRio.MongoDb.Connection)this.ConnectionManager.AcquireConnection(null);
				if (DesignUtils.ShowDialog(mongoDbConnectionManagerForm, parentWindow, this.ServiceProvider) == DialogResult.OK)
				{
					// The error service is a non-public property of the base UI class, so it is
					// read through reflection on the base type.
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)base.GetType().BaseType.InvokeMember("ConnectionManagerUIErrorService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]);
					typeof(ConnectionManagerUtils).InvokeMember("SetConnectionString", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[]
					{
						this.ConnectionManager,
						mongoDbConnectionManagerForm.Connection.m_connectionString,
						errorCollectionService
					});
					// The passwords are stored as separate manager properties, after the
					// connection string has been applied.
					this.ConnectionManager.Properties[Constants.FdPassword].SetValue(this.ConnectionManager, mongoDbConnectionManagerForm.Connection.Password);
					this.ConnectionManager.Properties[Constants.FdClientCertificatePassword].SetValue(this.ConnectionManager, mongoDbConnectionManagerForm.Connection.ClientCertificatePassword);
					flag = true;
				}
			}
			return flag;
		}
	}

	[HelpContext("http://www.ssisvendor.example/ssis/mongodb-destination")]
	internal sealed class MongoDbDestinationGeneralPage : BaseDataFlowComponentPage
	{
		/// <summary>
		/// These are the only two statuses ValidatePageInternal returns.
		/// </summary>
		private const PageValidationStatus PageValidationError = (PageValidationStatus)3;

		private const PageValidationStatus PageValidationSuccess = (PageValidationStatus)0;

		private Label _lbCollection;

		private ConnectionSelector _cmbConnections;

		private Label _lbConnection;

		private Button _btnANewConnection;

		private ComboBox _cmbAction;

		private ComboBox _cmbCollection;

		private Label _lbCollections;

		private Label _lbUpsertBatchSize;

		private NumericUpDown _udUpsertBatchSize;

		private NumericUpDown _udTimeout;

		private Label _lbTimeout;

		private ComboBox _cmbTimestampProcessing;

		private Label _lbTimezoneProcessing;

		private CheckBox _cbAcknowledgeWrites;

		/// <summary>
		/// Holds the GetState summary from the last load or metadata rebuild. A save compares
		/// against it to decide whether SetupMetadata must run again.
		/// </summary>
		private string _oldState = string.Empty;

		public MongoDbDestinationGeneralPage()
		{
			this.InitializeComponent();
			this.InitActionTypes();
			this.InitTimezoneProcessingModes();
			// The maximum equals int.MaxValue, so the (int) casts in the save handler cannot
			// overflow.
			this._udUpsertBatchSize.Minimum = 0m;
			this._udUpsertBatchSize.Maximum = 2.147483647E+09m;
			// LoadData assigns stored values into these controls. A stored timeout outside 1..5000
			// makes NumericUpDown throw, and LoadData's catch then shows the error.
			this._udTimeout.Minimum = 1m;
			this._udTimeout.Maximum = 5000m;
			// Runs on save. It returns false after showing the page and the error if any property
			// write fails, so the dialog can keep the user on this page.
			base.SavePageState += delegate(object sender, EventArgs e)
			{
				bool result = true;
				WaitCursor waitCursor = new WaitCursor();
				try
				{
					base.Connection = this._cmbConnections.Text;
					// The combo index is cast straight to the enum. This relies on InitActionTypes
					// adding items in enum order.
					this.Action = (MongoDbDestination.ActionTypes)this._cmbAction.SelectedIndex;
					this.Collection = this._cmbCollection.Text;
					this.UpsertBatchSize = (int)this._udUpsertBatchSize.Value;
					this.TimeoutMS = (int)this._udTimeout.Value;
					this.TimezoneProcessingMode = (MongoDbDestination.TimezoneProcessingMode)this._cmbTimestampProcessing.SelectedIndex;
					this.AcknowledgeWrites = this._cbAcknowledgeWrites.Checked;
					string text = this.GetState();
					// Metadata is rebuilt only with a connection chosen and a changed summary.
					// Example: "A;Upsert;orders;500;" becoming "A;Upsert;orders;900;" triggers it,
					// while changing only the batch size does not.
					if (!string.IsNullOrEmpty(base.Connection) && text != this._oldState)
					{
						base.SetupMetadata(true);
						this._oldState = text;
					}
				}
				catch (Exception ex)
				{
					result = false;
					base.ShowPage();
					base.DisplayErrorMessage(ex);
				}
				finally
				{
					waitCursor.Dispose();
				}
				return result;
			};
		}

		/// <summary>
		/// Property getters supply defaults when a value is unset: action 0, batch size 500,
		/// timeout 500, timezone mode 0, acknowledge writes false.
		/// </summary>
		private MongoDbDestination.ActionTypes Action
		{
			get
			{
				return (MongoDbDestination.ActionTypes)base.GetPropertyAsInt("Action", 0);
			}
			set
			{
				base.SetProperty("Action", (int)value);
			}
		}

		private string Collection
		{
			get
			{
				return base.GetPropertyAsString("Collection");
			}
			set
			{
				base.SetProperty("Collection", value);
			}
		}

		private int UpsertBatchSize
		{
			get
			{
				return base.GetPropertyAsInt("UpsertBatchSize", 500);
			}
			set
			{
				base.SetProperty("UpsertBatchSize", value);
			}
		}

		private int TimeoutMS
		{
			get
			{
				return base.GetPropertyAsInt("TimeoutMS", 500);
			}
			set
			{
				base.SetProperty("TimeoutMS", value);
			}
		}

		private MongoDbDestination.TimezoneProcessingMode TimezoneProcessingMode
		{
			get
			{
				return (MongoDbDestination.TimezoneProcessingMode)base.GetPropertyAsInt("TimezoneProcessingMode", 0);
			}
			set
			{
				base.SetProperty("TimezoneProcessingMode", (int)value);
			}
		}

		private bool AcknowledgeWrites
		{
			get
			{
				return base.GetPropertyAsBool("AcknowledgeWrites", false);
			}
			set
			{
				base.SetProperty("AcknowledgeWrites", value);
			}
		}

		private void InitializeComponent()
		{
			this._lbConnection = new Label();
			this._cmbCollection = new ComboBox();
			this._lbCollections = new Label();
			this._cmbConnections = new ConnectionSelector();
			this._lbCollection = new Label();
			this._btnANewConnection = new Button();
			this._cmbAction = new ComboBox();
			this._lbUpsertBatchSize = new Label();
			this._udUpsertBatchSize = new NumericUpDown();
			this._udTimeout = new NumericUpDown();
			this._lbTimeout = new Label();
			this._cmbTimestampProcessing = new ComboBox();
			this._lbTimezoneProcessing = new Label();
			((ISupportInitialize)this._udUpsertBatchSize).BeginInit();
			((ISupportInitialize)this._udTimeout).BeginInit();
			this._cbAcknowledgeWrites = new CheckBox();
			base.SuspendLayout();
			this._lbConnection.AutoSize = true;
			this._lbConnection.Location = new Point(0, 30);
			this._lbConnection.Name = "_lbConnection";
			this._lbConnection.Size = new Size(41, 13);
			this._lbConnection.TabIndex = 4;
			this._lbConnection.Text = "Action:";
			this._cmbCollection.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbCollection.Enabled = false;
			this._cmbCollection.FormattingEnabled = true;
			this._cmbCollection.Location = new Point(60, 55);
			this._cmbCollection.Name = "cmbCollection";
			this._cmbCollection.Size = new Size(160, 21);
			this._cmbCollection.TabIndex = 7;
			this._cmbCollection.SelectedIndexChanged += delegate(object s, EventArgs e)
			{
				base.FireValidationChangedEvent();
			};
			this._lbCollections.AutoSize = true;
			this._lbCollections.Location = new Point(0, 58);
			this._lbCollections.Name = "_lbCollections";
			this._lbCollections.Size = new Size(57, 13);
			this._lbCollections.TabIndex = 6;
			this._lbCollections.Text = "Collection:";
			this._cmbConnections.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbConnections.FormattingEnabled = true;
			this._cmbConnections.Location = new Point(60, 0);
			this._cmbConnections.Name = "_cmbConnections";
			this._cmbConnections.Size = new Size(203, 21);
			this._cmbConnections.TabIndex = 2;
			this._cmbConnections.SelectedIndexChanged += this.OnConnectionSelectionChanged;
			this._lbCollection.AutoSize = true;
			this._lbCollection.Location = new Point(0, 3);
			this._lbCollection.Name = "_lbCollection";
			this._lbCollection.Size = new Size(65, 13);
			this._lbCollection.TabIndex = 1;
			this._lbCollection.Text = "Connection:";
			this._btnANewConnection.Location = new Point(269, 0);
			this._btnANewConnection.Name = "_btnANewConnection";
			this._btnANewConnection.Size = new Size(60, 16);
			this._btnANewConnection.TabIndex = 3;
			this._btnANewConnection.Text = "New ...";
			this._btnANewConnection.UseVisualStyleBackColor = true;
			this._btnANewConnection.Click += this.OnNewConnectionClick;
			this._cmbAction.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbAction.FormattingEnabled = true;
			this._cmbAction.Location = new Point(60, 27);
			this._cmbAction.Name = "_cmbAction";
			this._cmbAction.Size = new Size(83, 21);
			this._cmbAction.TabIndex = 5;
			this._cmbAction.SelectedIndexChanged += this.OnActionChanged;
			this._lbUpsertBatchSize.AutoSize = true;
			this._lbUpsertBatchSize.Location = new Point(152, 30);
			this._lbUpsertBatchSize.Name = "_lbUpsertBatchSize";
			this._lbUpsertBatchSize.Size = new Size(59, 13);
			this._lbUpsertBatchSize.TabIndex = 8;
			this._lbUpsertBatchSize.Text = "Batch Size:";
			this._udUpsertBatchSize.Location = new Point(212, 27);
			this._udUpsertBatchSize.Name = "_udUpsertBatchSize";
			this._udUpsertBatchSize.Size = new Size(51, 21);
			this._udUpsertBatchSize.TabIndex = 9;
			this._udTimeout.Location = new Point(60, 84);
			this._udTimeout.Name = "_udBatchSize";
			this._udTimeout.Size = new Size(60, 21);
			this._udTimeout.TabIndex = 11;
			this._lbTimeout.AutoSize = true;
			this._lbTimeout.Location = new Point(0, 87);
			this._lbTimeout.Name = "_lbBatchSize";
			this._lbTimeout.Size = new Size(66, 13);
			this._lbTimeout.TabIndex = 10;
			this._lbTimeout.Text = "Timeout (s):";
			this._cmbTimestampProcessing.DropDownStyle = ComboBoxStyle.DropDownList;
			this._cmbTimestampProcessing.FormattingEnabled = true;
			this._cmbTimestampProcessing.Location = new Point(60, 111);
			this._cmbTimestampProcessing.Name = "_cmbTimestampProcessing";
			this._cmbTimestampProcessing.Size = new Size(83, 21);
			this._cmbTimestampProcessing.TabIndex = 13;
			this._lbTimezoneProcessing.AutoSize = true;
			this._lbTimezoneProcessing.Location = new Point(0, 114);
			this._lbTimezoneProcessing.Name = "_lbTimestampProcessing";
			this._lbTimezoneProcessing.Size = new Size(56, 13);
			this._lbTimezoneProcessing.TabIndex = 12;
			this._lbTimezoneProcessing.Text = "Timezone:";
			this._cbAcknowledgeWrites.AutoSize = true;
			this._cbAcknowledgeWrites.Location = new Point(2, 138);
			this._cbAcknowledgeWrites.Name = "_cbWaitForMerge";
			this._cbAcknowledgeWrites.Size = new Size(103, 17);
			this._cbAcknowledgeWrites.TabIndex = 14;
			this._cbAcknowledgeWrites.Text = "Acknowledge Writes";
			this._cbAcknowledgeWrites.UseVisualStyleBackColor = true;
			base.Controls.Add(this._cbAcknowledgeWrites);
			base.Controls.Add(this._cmbTimestampProcessing);
			base.Controls.Add(this._lbTimezoneProcessing);
			base.Controls.Add(this._udTimeout);
			base.Controls.Add(this._lbTimeout);
			base.Controls.Add(this._udUpsertBatchSize);
			base.Controls.Add(this._lbUpsertBatchSize);
			base.Controls.Add(this._cmbCollection);
			base.Controls.Add(this._cmbAction);
			base.Controls.Add(this._lbCollections);
			base.Controls.Add(this._lbConnection);
			base.Controls.Add(this._cmbConnections);
			base.Controls.Add(this._lbCollection);
			base.Controls.Add(this._btnANewConnection);
			Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.Name = "PageGeneral";
			base.Size = new Size(348, 278);
			((ISupportInitialize)this._udUpsertBatchSize).EndInit();
			((ISupportInitialize)this._udTimeout).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Checks the connection first, so a page missing both a connection and a collection
		/// reports only the connection message.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;
			if (string.IsNullOrEmpty(this._cmbConnections.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationError;
			}
			// The collection list is a DropDownList, so its text is empty until an item is picked.
			// An empty list from InitCollections therefore fails here.
			if (string.IsNullOrEmpty(this._cmbCollection.Text))
			{
				message = Res.MongoDbDestination.CollectionNotSpecified;
				return PageValidationError;
			}
			return PageValidationSuccess;
		}

		protected override void LoadData()
		{
			// Skips loading while the parent form is hidden.
			if (!base.ParentForm.Visible)
			{
				return;
			}
			try
			{
				// The connection list is filled before the stored name is selected. SelectByName
				// has nothing to match in an empty list.
				this.InitConnections();
				this._cmbConnections.SelectByName(base.Connection);
				// Setting the index raises OnActionChanged, which toggles the upsert controls for
				// the loaded action.
				this._cmbAction.SelectedIndex = (int)this.Action;
				// Collections are listed before the stored collection is selected, because
				// InitCollections clears the current selection.
				this.InitCollections();
				this._cmbCollection.SelectedItem = this.Collection;
				this._udUpsertBatchSize.Value = (decimal)this.UpsertBatchSize;
				this._udTimeout.Value = (decimal)this.TimeoutMS;
				this._cmbTimestampProcessing.SelectedIndex = (int)this.TimezoneProcessingMode;
				this._cbAcknowledgeWrites.Checked = this.AcknowledgeWrites;
				// Records the loaded state, so saving with no edits does not rebuild metadata.
				this._oldState = this.GetState();
				base.FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				base.DisplayErrorMessage(ex);
			}
		}

		/// <summary>
		/// Summarises connection, action, collection and timeout as
		/// "conn;action;collection;timeout;". The action is written by its enum name.
		/// </summary>
		private string GetState()
		{
			return string.Format("{0};{1};{2};{3};", new object[]
			{
				this.Connection,
				this.Action,
				this.Collection,
				this.TimeoutMS
			});
		}

		protected override bool DoHidePage(out string message)
		{
			message = string.Empty;
			// Hides the page before saving. The save result decides whether hiding succeeds.
			base.Visible = false;
			return base.SavePage();
		}

		private void OnConnectionSelectionChanged(object sender, EventArgs e)
		{
			string text = this._cmbConnections.Text;
			// Returns early when the name is unchanged, so selecting the same connection keeps the
			// collection list and selection.
			if (text == this.Connection)
			{
				return;
			}
			this.Connection = text;
			this.InitCollections();
			base.FireValidationChangedEvent();
		}

		/// <summary>
		/// After a connection is created, reloads the list and reselects the stored connection
		/// name.
		/// </summary>
		private void OnNewConnectionClick(object sender, EventArgs e)
		{
			if (this.NewConnection("MONGODB") != null)
			{
				this.InitConnections();
				this._cmbConnections.SelectByName(this.Connection);
			}
		}

		private void OnActionChanged(object sender, EventArgs e)
		{
			MongoDbDestination.ActionTypes selectedIndex = (MongoDbDestination.ActionTypes)this._cmbAction.SelectedIndex;
			bool visible = selectedIndex == MongoDbDestination.ActionTypes.Upsert;
			this._lbUpsertBatchSize.Visible = visible;
			this._udUpsertBatchSize.Visible = visible;
			// The batch size appears only for Upsert. The acknowledge option is hidden only for
			// Drop.
			this._cbAcknowledgeWrites.Visible = (selectedIndex != MongoDbDestination.ActionTypes.Drop);
		}

		private void InitConnections()
		{
			this._cmbConnections.SetConnections(base.GetConnectionsWithStatus("MONGODB"));
		}

		/// <summary>
		/// Items are the enum values in Enum.GetValues order. Save and load treat the list index as
		/// the enum value.
		/// </summary>
		private void InitActionTypes()
		{
			this._cmbAction.Items.Clear();
			foreach (object range in Enum.GetValues(typeof(MongoDbDestination.ActionTypes)))
			{
				this._cmbAction.Items.Add(range);
			}
		}

		private void InitTimezoneProcessingModes()
		{
			this._cmbTimestampProcessing.Items.Clear();
			foreach (object range in Enum.GetValues(typeof(MongoDbDestination.TimezoneProcessingMode)))
			{
				this._cmbTimestampProcessing.Items.Add(range);
			}
		}

		/// <summary>
		/// Clears the list and its text, then refills it from GetTables, passing the stored
		/// collection. The combo is disabled when nothing is returned.
		/// </summary>
		private void InitCollections()
		{
			this._cmbCollection.Items.Clear();
			this._cmbCollection.Text = string.Empty;
			this._cmbCollection.Items.AddRange(base.GetTables(this.Collection));
			this._cmbCollection.Enabled = (this._cmbCollection.Items.Count > 0);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MongoDbDestinationUI : BaseDestinationComponentUI
	{
		public MongoDbDestinationUI()
		{
		}

		/// <summary>
		/// Pages are added in order: general, mappings for MONGODB, error disposition, then any the
		/// base adds. Any exception is passed to ReportError instead of escaping.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			base.ClearError();
			try
			{
				form.SinglePage = false;
				form.Text = Res.MongoDbDestination.Title;
				form.Description = Res.MongoDbDestination.DescriptionUI;
				MongoDbDestinationGeneralPage mongoDbDestinationGeneralPage = new MongoDbDestinationGeneralPage();
				mongoDbDestinationGeneralPage.Initialize(base.GetTaskHost(), base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
				form.AddPage(Res.MongoDbDestination.GeneralTab, mongoDbDestinationGeneralPage);
				base.AddDestinationMappingsPageToForm(form, "MONGODB");
				base.AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());
				base.AddPagesToForm(form);
			}
			catch (Exception e)
			{
				base.ReportError(e);
			}
		}
	}
}
