/*
 * Design-time page where the user picks a connection and either a table/view or a SQL statement as
 * the data source, and that supplies rows for the preview tab. The choices are stored as component
 * properties through the three private properties at the end of the file. LoadData fills the
 * controls once per page lifetime. The save handler writes the choices back and rebuilds metadata
 * only when connection plus table-or-statement has changed. LoadPreview runs the chosen query on a
 * fresh connection, and a change found on save makes the preview grid reset first.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/database-source")]
	internal sealed class DatabaseSourceGeneralPage : BaseDataFlowComponentPage
	{
		private ConnectionSelector __comboBoxConnections;

		private System.Windows.Forms.Label __labelConnection;

		private ComboBox __cboTableView;

		private MenuButton __menuNewConnection;

		private ContextMenuStrip __contextMenu;

		private GroupBox __groupBoxInput;

		private RadioButton __radioButtonSql;

		private RadioButton __radioButtonTable;

		private EditBox __textBoxSql;

		private IContainer __components;

		/// <summary>
		/// Built from a fresh connection on load and on each save with a connection, and set to
		/// null when no connection can be opened.
		/// </summary>
		private DatabaseDetermine __determine;

		/// <summary>
		/// Set by a save that changed the source so that LoadPreview resets the preview grid before
		/// reloading it.
		/// </summary>
		private bool __recreateDgv = false;

		/// <summary>
		/// Set once LoadData has succeeded, which makes later calls skip reloading so the user's
		/// unsaved edits are not overwritten.
		/// </summary>
		private bool __refreshData = false;

		/// <summary>
		/// Connection name joined with the table name or SQL text. Saves compare against it to spot
		/// a changed source.
		/// </summary>
		private string __property = string.Empty;

		public DatabaseSourceGeneralPage()
		{
			InitializeComponent();

			__contextMenu.Items.Add(Res.Common.NewConnection_OleDb);
			__contextMenu.Items.Add(Res.Common.NewConnection_PostgreSql);
			__contextMenu.Items.Add(Res.Common.NewConnection_Snowflake);
			__contextMenu.Items.Add(Res.Common.NewConnection_Generic);
			__contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(mnuNewConnection_Click);

			// Every save of the page goes through this handler, which copies control values into
			// component properties.
			SavePageState += new SavePageStateEventHandler(DatabaseDestinationGeneralPage_SavePageState);
		}

		/// <summary>
		/// Returns null when no connection manager matches the name or when opening fails; a
		/// failure has already been shown to the user.
		/// </summary>
		private DbConnection GetDbConnection()
		{
			using (var clsCursor = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
					Microsoft.SqlServer.Dts.Runtime.ConnectionManager connMan = GetConnectionManager(Connection);

					if (connMan == null)
						return null;

					// The Postgres connection manager's inner object is matched by exact type and
					// opened directly, while every other manager hands out its schema connection.
					if(connMan.InnerObject.GetType() == typeof(PostgresConnectionManager))
						return (DbConnection)((WelreRio.PostgreSQL.Connection)connMan.AcquireConnection(null)).Connect(false);

					// If the inner object lacks that interface, the 'as' cast yields null and the
					// call throws, which the catch below turns into an error message and a null
					// result.
					return (connMan.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema() as DbConnection;
				}
				catch (System.Exception ex)
				{
					UtilsUI.ShowException(Res.Common.ConnectionFailed, ex);
				}
			}

			return null;
		}

		private void InitializeComponent()
		{
			__components = new System.ComponentModel.Container();
			__comboBoxConnections = new ConnectionSelector();
			__labelConnection = new System.Windows.Forms.Label();
			__menuNewConnection = new MenuButton();
			__contextMenu = new ContextMenuStrip(__components);
			__groupBoxInput = new GroupBox();
			__radioButtonSql = new RadioButton();
			__textBoxSql = new EditBox();
			__radioButtonTable = new RadioButton();
			__cboTableView = new ComboBox();
			__groupBoxInput.SuspendLayout();
			SuspendLayout();
			// 
			// comboBoxConnections
			// 
			__comboBoxConnections.DropDownStyle = ComboBoxStyle.DropDownList;
			__comboBoxConnections.FormattingEnabled = true;
			__comboBoxConnections.Location = new System.Drawing.Point(85, 1);
			__comboBoxConnections.Name = "__comboBoxConnections";
			__comboBoxConnections.Size = new System.Drawing.Size(234, 21);
			__comboBoxConnections.TabIndex = 2;
			__comboBoxConnections.SelectedIndexChanged += new System.EventHandler(comboBoxConnections_SelectedIndexChanged);
			// 
			// labelConnection
			// 
			__labelConnection.AutoSize = true;
			__labelConnection.Location = new System.Drawing.Point(0, 4);
			__labelConnection.Name = "__labelConnection";
			__labelConnection.Size = new System.Drawing.Size(65, 13);
			__labelConnection.TabIndex = 1;
			__labelConnection.Text = "Connection:";
			// 
			// __menuNewConnection
			// 
			__menuNewConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			__menuNewConnection.Location = new System.Drawing.Point(325, 0);
			__menuNewConnection.Menu = __contextMenu;
			__menuNewConnection.Name = "__menuNewConnection";
			__menuNewConnection.ShowMenuUnderCursor = false;
			__menuNewConnection.Size = new System.Drawing.Size(55, 18);
			__menuNewConnection.TabIndex = 3;
			__menuNewConnection.Text = "New";
			__menuNewConnection.UseVisualStyleBackColor = true;
			// 
			// __contextMenu
			// 
			__contextMenu.Name = "contextMenu";
			__contextMenu.Size = new System.Drawing.Size(61, 4);
			// 
			// groupBoxInput
			// 
			__groupBoxInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			__groupBoxInput.Controls.Add(__radioButtonSql);
			__groupBoxInput.Controls.Add(__textBoxSql);
			__groupBoxInput.Controls.Add(__cboTableView);
			__groupBoxInput.Controls.Add(__radioButtonTable);
			__groupBoxInput.Enabled = false;
			__groupBoxInput.Location = new System.Drawing.Point(0, 21);
			__groupBoxInput.Name = "groupBoxInput";
			__groupBoxInput.Size = new System.Drawing.Size(369, 255);
			__groupBoxInput.TabIndex = 10;
			__groupBoxInput.TabStop = false;
			// 
			// radioButtonSql
			// 
			__radioButtonSql.AutoSize = true;
			__radioButtonSql.Location = new System.Drawing.Point(10, 40);
			__radioButtonSql.Name = "radioButtonSql";
			__radioButtonSql.Size = new System.Drawing.Size(79, 17);
			__radioButtonSql.TabIndex = 12;
			__radioButtonSql.TabStop = true;
			__radioButtonSql.Text = "SQL Query";
			__radioButtonSql.UseVisualStyleBackColor = true;
			__radioButtonSql.CheckedChanged += new System.EventHandler(TableView_CheckedChanged);
			// 
			// textBoxSql
			// 
			__textBoxSql.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			__textBoxSql.Enabled = false;
			__textBoxSql.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			__textBoxSql.Format = Microsoft.SqlServer.Dts.Runtime.DesignEvents.CreateSqlEditEvents(false, true);
			__textBoxSql.Location = new System.Drawing.Point(10, 60);
			__textBoxSql.Name = "textBoxSql";
			__textBoxSql.ShowFormat = false;
			__textBoxSql.Size = new System.Drawing.Size(356, 186);
			__textBoxSql.TabIndex = 17;
			// 
			// radioButtonTable
			// 
			__radioButtonTable.AutoSize = true;
			__radioButtonTable.Location = new System.Drawing.Point(10, 15);
			__radioButtonTable.Name = "radioButtonTable";
			__radioButtonTable.Size = new System.Drawing.Size(79, 17);
			__radioButtonTable.TabIndex = 11;
			__radioButtonTable.TabStop = true;
			__radioButtonTable.Text = "Table Name";
			__radioButtonTable.UseVisualStyleBackColor = true;
			__radioButtonTable.CheckedChanged += new System.EventHandler(TableView_CheckedChanged);
			// 
			// cboTableView
			// 
			__cboTableView.DropDownStyle = ComboBoxStyle.DropDownList;
			__cboTableView.Enabled = false;
			__cboTableView.FormattingEnabled = true;
			__cboTableView.Location = new System.Drawing.Point(85, 15);
			__cboTableView.Name = "cboTableView";
			__cboTableView.Size = new System.Drawing.Size(234, 21);
			__cboTableView.TabIndex = 9;
			__cboTableView.SelectedIndexChanged += new System.EventHandler(cboTableView_SelectedIndexChanged);
			// 
			// DatabaseSourceGeneralUI
			// 
			Controls.Add(__comboBoxConnections);
			Controls.Add(__labelConnection);
			Controls.Add(__menuNewConnection);
			Controls.Add(__groupBoxInput);
			Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			Name = "DatabaseSourceGeneralUI";
			Size = new System.Drawing.Size(370, 278);
			__groupBoxInput.ResumeLayout(false);
			__groupBoxInput.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		protected override PageValidationStatus ValidatePageInternal(out string msg)
		{
			PageValidationStatus ret = PageValidationStatus.ValidationSuccessKeepStatus;

			msg = string.Empty;

			// A hidden page or an offline connection passes without checks, so an unreachable
			// server does not block the dialog.
			if (!Visible || __comboBoxConnections.IsSelectedConnectionOffline())
			{
				msg = string.Empty;
				return PageValidationStatus.ValidationSuccessKeepStatus;
			}

			// Checks run in order and only the first failure is reported: connection first, then
			// the input that matches the selected radio button.
			if(string.IsNullOrEmpty(__comboBoxConnections.Text))
			{
				msg = Res.Common.InvalidConnection;
				ret = PageValidationStatus.ValidationFailure;
			}
			else if(__radioButtonTable.Checked && string.IsNullOrEmpty(__cboTableView.Text))
			{
				msg = Res.DatabaseSource.TableOrViewNotSpecified;
				ret = PageValidationStatus.ValidationFailure;
			}
			else if (__radioButtonSql.Checked && string.IsNullOrEmpty(__textBoxSql.Text))
			{
				msg = Res.DatabaseSource.StatementNotSpecified;
				ret = PageValidationStatus.ValidationFailure;
			}

			return ret;
		}

		protected override void LoadData()
		{
			// Loading waits until the parent form is on screen.
			if (!ParentForm.Visible)
				return;

			if (__refreshData)
				return;

			try
			{
				LoadConnections();

				__comboBoxConnections.SelectByName(Connection);

				__groupBoxInput.Enabled = !string.IsNullOrEmpty(__comboBoxConnections.Text);

				LoadTableView();

				// Only Table and Statement check a radio button; any other stored value leaves
				// both unchecked, and with them the table list and SQL box stay disabled.
				switch (__connectionType)
				{
					case DatabaseSource.InputTypes.Table:

						__cboTableView.SelectedItem = __tableOrView;
						__radioButtonTable.Checked = true;

						break;

					case DatabaseSource.InputTypes.Statement:

						__textBoxSql.Text = __sqlCommand;
						__radioButtonSql.Checked = true;

						break;
				}

				// The connection is opened only to build the detector and is disposed right away.
				var conn = GetDbConnection();

				if (conn != null)
				{
					__determine = new DatabaseDetermine(conn);
					conn.Dispose();
				}
				else
					__determine = null;

				__recreateDgv = false;

				__textBoxSql.Variables = GetVariables(true);

				// Example: connection "Src" with table "Orders" gives "SrcOrders", the baseline a
				// later save compares against.
				__property = Connection + (__radioButtonTable.Checked ? __tableOrView : __sqlCommand);

				__refreshData = true;
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		private void LoadConnections()
		{
			var connectionItems = new List<ConnectionItem>();
			// The combo box lists the connections of all four manager kinds together.
			connectionItems.AddRange(GetConnectionsWithStatus(Res.Common.NewConnection_OleDb));
			connectionItems.AddRange(GetConnectionsWithStatus(Res.Common.NewConnection_Snowflake));
			connectionItems.AddRange(GetConnectionsWithStatus(Res.Common.NewConnection_PostgreSql));
			connectionItems.AddRange(GetConnectionsWithStatus(Res.Common.NewConnection_Generic));

			__comboBoxConnections.SetConnections(connectionItems.ToArray());
		}

		private void LoadTableView()
		{
			__cboTableView.Items.Clear();

			__cboTableView.Items.AddRange(GetTables(__tableOrView));
		}

		protected override bool DoHidePage(out string strError)
		{
			strError = string.Empty;

			Visible = false;

			// Hiding the page also saves it, and the base save result decides whether the page may
			// be left.
			return base.SavePage();
		}

		private bool DatabaseDestinationGeneralPage_SavePageState(object sender, System.EventArgs e)
		{
			bool ret = true;

			using (var clsCursor = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				try
				{
					Connection = __comboBoxConnections.Text;

					if (__radioButtonTable.Checked)
					{
						// With neither radio button checked, the stored input type and values are
						// left unchanged.
						__connectionType = DatabaseSource.InputTypes.Table;
						__tableOrView = __cboTableView.Text;
					}
					else if (__radioButtonSql.Checked)
					{
						__connectionType = DatabaseSource.InputTypes.Statement;
						__sqlCommand = __textBoxSql.Text;
					}

					var property = Connection + (__radioButtonTable.Checked ? __tableOrView : __sqlCommand);

					if(!string.IsNullOrEmpty(Connection))
					{
						// Example: baseline "SrcOrders" and a save with table "Customers" give
						// "SrcCustomers". They differ, so metadata is rebuilt and the preview is
						// flagged to reset.
						if(property != __property)
						{
							SetupMetadata(true);
							__recreateDgv = true;
						}

						__property = property;

						var conn = GetDbConnection();

						if (conn != null)
						{
							__determine = new DatabaseDetermine(conn);
							conn.Dispose();
						}
						else
							__determine = null;
					}
				}
				catch (System.Exception e1)
				{
					DisplayErrorMessage(e1);

					ret = false;

					// ShowPage runs between the copy and the restore, so the baseline and detector
					// from before the failed save survive it.
					var property = __property;
					var determine = __determine;

					ShowPage();

					__property = property;
					__determine = determine;
				}
			}

			return ret;
		}

		private void comboBoxConnections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strConnectionNew = __comboBoxConnections.Text;

			// Reselecting the current connection does nothing. A real change clears the table
			// name, because it belonged to the old connection, and reloads the table list.
			if (strConnectionNew == Connection)
				return;

			Connection = strConnectionNew;

			__groupBoxInput.Enabled = true;
			__tableOrView = string.Empty;

			LoadTableView();
			FireValidationChangedEvent();
		}

		private void cboTableView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string strSourceObject = __cboTableView.Text;

			if (strSourceObject == __tableOrView)
				return;

			__tableOrView = strSourceObject;

			FireValidationChangedEvent();
		}

		private void TableView_CheckedChanged(object sender, System.EventArgs e)
		{
			__cboTableView.Enabled = __radioButtonTable.Checked;
			__textBoxSql.Enabled = __radioButtonSql.Checked;

			FireValidationChangedEvent();
		}

		private void mnuNewConnection_Click(object sender, ToolStripItemClickedEventArgs e)
		{
			string [] connMngrTypes = { Res.Common.NewConnection_OleDb, Res.Common.NewConnection_PostgreSql, Res.Common.NewConnection_Snowflake, Res.Common.NewConnection_Generic };

			// The clicked item's menu position picks the manager type, so this array must list
			// types in the same order as the constructor adds menu items.
			int ndx = e.ClickedItem.Owner.Items.IndexOf(e.ClickedItem);

			var cm = this.NewConnection(connMngrTypes[ndx]);

			if (cm != null)
			{
				// After a manager is created the list is rebuilt and the new connection selected,
				// which raises the selection-changed handler.
				LoadConnections();
				__comboBoxConnections.SelectByName(cm.Name);
			}
		}

		public void LoadPreview(object sender, System.EventArgs e)
		{
			var objPage = sender as PreviewPage;

			if(objPage == null)
				return;

			if(__comboBoxConnections.IsSelectedConnectionOffline())
				return;

			// A reset clears the grid's initialized state, so a source changed by a save is
			// queried again; otherwise an already loaded preview is kept.
			if(__recreateDgv)
				objPage.Reset();

			if(objPage.IsInitialized)
				return;

			using(var clsCursor = new Microsoft.DataWarehouse.Controls.WaitCursor())
			{
				DbCommand cmd = null;
				DbConnection conn = null;

				try
				{
					conn = GetDbConnection();

					if(conn == null)
					{
						// Returning here still runs the finally block, so the preview page is
						// always told loading has ended.
						return;
					}

					// A table source reads every column of the named object; a statement has its
					// variable placeholders replaced with values, dates as zero-offset UTC and
					// numbers in invariant format.
					var sql_statement = __connectionType == DatabaseSource.InputTypes.Table
						? PreviewSq_NonParameterized + __tableOrView
						: VariablesPlaceholdersHelper.ReplaceValues(__sqlCommand, Component, VariableValueFormatter.ToZeroOffsetUtc, VariableValueFormatter.ToInvariantNumber);

					cmd = conn.CreateCommand();

					cmd.CommandText = sql_statement;

					using (var rdr = cmd.ExecuteReader())
					{
						// Setup columns for external cols
						for (int i = 0; i < rdr.FieldCount; i++)
							objPage.AddColumn(rdr.GetName(i), rdr.GetName(i));

						// Load 1000 rows into the preview - we need to add the rows manually since it will not refresh until the loading is finished otherwise.
						int ndx;
						// At most 1000 rows are added, each added as soon as it is read.
						for(ndx = 0; rdr.Read() && ndx < 1000; ndx++)
						{
							System.Windows.Forms.DataGridViewRow lvwRow = objPage.AddRow();

							// Load results into row
							for(int cndx=0; cndx < rdr.FieldCount; cndx++)
							{
								// Database nulls are shown as the text "(null)" instead of an
								// empty cell.
								if (rdr.GetValue(cndx).GetType().IsInstanceOfType(System.DBNull.Value))
									lvwRow.Cells[cndx].Value = "(null)";
								else
									lvwRow.Cells[cndx].Value = rdr.GetValue(cndx);
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					DisplayErrorMessage(ex);
				}
				finally
				{
					// Runs on success, error and early return alike, then releases command and
					// connection.
					objPage.ProcessLoadedData(true);

					cmd?.Dispose();
					conn?.Dispose();
				}
			}
		}

		// a table is previewed as the runtime's source reads it
		private const string PreviewSq_NonParameterized = "SELECT * FROM ";

		private DatabaseSource.InputTypes __connectionType
		{
			// A missing property reads as 0.
			get { return (DatabaseSource.InputTypes)GetPropertyAsInt(DatabaseSource.Consts.InputType, 0); }
			set { SetProperty(DatabaseSource.Consts.InputType, value); }
		}

		private string __tableOrView
		{
			get { return GetPropertyAsString(DatabaseSource.Consts.TableOrView); }
			set { SetProperty(DatabaseSource.Consts.TableOrView, value); }
		}

		private string __sqlCommand
		{
			get { return GetPropertyAsString(DatabaseSource.Consts.Statement); }
			set { SetProperty(DatabaseSource.Consts.Statement, value); }
		}
	}
}
