/*
 * Lets the user pick where a lookup reads its reference data: a connection type, a package
 * connection, then a table or view, an SQL query or a variable, and finally a key and a value
 * column. Every control handler writes straight into the shared Lookup definition, so edits land
 * there as they happen, not on OK. Changes cascade downward: the connection type reloads the
 * connection list, a new connection resets the table list, and any source change clears and
 * reloads the column lists. The m_loading flag stays set while the Load handler fills the controls
 * from the stored definition, so the cascade does not clear the values it is restoring. Picking a
 * value column also copies that column's type metadata into Lookup.Result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Interfaces;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Lookup must be assigned before the form is shown, because the Load handler dereferences
	/// Lookup.Reference at once.
	/// </summary>
	[HelpContext(@"http://www.vendor.example/ssis/lookup#reference")]
	internal class ReferenceDlg : Form
	{
		private class Consts
		{
			/// <summary>
			/// Connection type that is matched by prefix of the creation name instead of by
			/// equality in _LoadConnections.
			/// </summary>
			public const string AdoDotNet = "ADO.NET";
		}

		/// <summary>
		/// Edited in place by the handlers; changes already written stay in this object even when
		/// the dialog is cancelled.
		/// </summary>
		public LookupPlus.LookupDef Lookup;

		DtsComponentUI m_componentUI;

		IDtsConnectionService m_connectionService;

		/// <summary>
		/// Maps column name to DatabaseInfo.Column for the current source; filled by _LoadColumns
		/// and read when a value column is picked.
		/// </summary>
		SortedList m_columnsInfo;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboConnectionsType;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox comboKeyCols;
		private System.Windows.Forms.ComboBox comboValueCols;
		private System.Windows.Forms.Label label5;
		private Microsoft.DataTransformationServices.Design.ComboBoxWithTables comboTables;
		private System.Windows.Forms.Button btnNewConn;
		private System.Windows.Forms.ImageList imageList;
		private Microsoft.DataWarehouse.Controls.ComboBoxWithImages comboConnections;
		private System.Windows.Forms.RadioButton rbTable;
		private System.Windows.Forms.RadioButton rbSql;
		private EditBox editSql;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton rbVariable;
		private System.Windows.Forms.ComboBox comboVariables;
		private System.Windows.Forms.Label label6;

		/// <summary>
		/// True until the end of ReferenceDlg_Load; handlers fired by programmatic selection check
		/// it so they don't overwrite or blank the stored reference (for example, _ResetTablesList
		/// would empty Source).
		/// </summary>
		bool m_loading = true;

		public ReferenceDlg(DtsComponentUI componentUI)
		{
			m_componentUI = componentUI;

			// To support transparent image column in list box. Without this
			// the parent background is not seen when transparent color in.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			InitializeComponent();

			// Load database connection icons
			PipelineUtils.LoadConnectionIconsToImageList(imageList);

			// Limits the table list to tables and views.
			comboTables.WithNamedQueries = false;
			comboTables.WithSynonyms = false;

			// The table combo needs the designer services to work.
			comboTables.ServiceProvider = m_componentUI.ServiceProvider;

			// Get connection service.
			m_connectionService = m_componentUI.ServiceProvider.GetService(
				typeof(IDtsConnectionService)) as IDtsConnectionService;
		}

		private void ReferenceDlg_Load(object sender, EventArgs e)
		{
			// This fires comboConnectionsType_SelectedIndexChanged, which fills the connection
			// list, so the connection name selected below can be found.
			comboConnectionsType.SelectedItem = Lookup.Reference.ConnectionType;

			// -1 means no runtime connection has been stored yet.
			if (Lookup.Reference.RuntimeConnectionID != -1)
			{
				IDTSRuntimeConnection100 conn = (IDTSRuntimeConnection100)
					Utils.GetObjectByID(
						m_componentUI.ComponentObject.RuntimeConnectionCollection,
						Lookup.Reference.RuntimeConnectionID);

				if (conn != null && conn.ConnectionManager != null)
				{
					// Fires the connection handler, which during loading only resets the table
					// list and leaves RuntimeConnectionID alone.
					comboConnections.SelectedItem =
						((IDTSName100)conn.ConnectionManager).Name;
				}
			}

			foreach (Variable variable in m_componentUI.Variables)
				comboVariables.Items.Add(variable.Name);

			// Checking each radio button runs its handler, which enables the matching source
			// control; an unknown source type throws when the dialog opens.
			switch (Lookup.Reference.SourceType)
			{
				case LookupPlus.ReferenceDef.SourceTypes.Table:
					rbTable.Checked = true;
					if (!String.IsNullOrEmpty(Lookup.Reference.Source))
					{
						_LoadTables();
						if (!String.IsNullOrEmpty(Lookup.Reference.Source))
						{
							// The stored table name is wrapped in a TableInfo so the combo can
							// select it; if that raises the selection handler, columns load
							// because m_loading is still true.
							TableInfo	fi = new TableInfo();
							fi.objectType	= TableInfoObjectType.Table;
							fi.name			= Lookup.Reference.Source;
							comboTables.SelectedItem = fi;
						}
					}
					break;

				case LookupPlus.ReferenceDef.SourceTypes.Sql:
					rbSql.Checked = true;
					editSql.Text = Lookup.Reference.Source;
					_LoadColumns();
					break;

				case LookupPlus.ReferenceDef.SourceTypes.Variable:
					rbVariable.Checked = true;
					comboVariables.Text = Lookup.Reference.Source;
					_LoadColumns();
					break;
				default:
					throw new Exception("Unhandled source type.");
			}

			// Set only after the column lists have been filled by the branch above.
			comboKeyCols.SelectedItem = Lookup.Reference.KeyColumn;
			comboValueCols.SelectedItem = Lookup.Reference.ValueColumn;

			m_loading = false;
		}

		/// <summary>
		/// btnOK already carries DialogResult.OK from the designer, so resetting to None is what
		/// keeps the dialog open when validation fails.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (_Validate())
			{
				// Return OK flag.
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.DialogResult = DialogResult.None;
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		/// <summary>
		/// Collects at most one message: a later check overwrites an earlier one, e.g. an empty SQL
		/// source gives ErrSpecifySql, but if a source statement can still be built, a missing key
		/// column replaces it. Shows the message and returns false, or returns true.
		/// </summary>
		private bool _Validate()
		{
			bool		bret = true;
			string		sErr = string.Empty;

			if (String.IsNullOrEmpty(Lookup.Reference.Source))
			{
				switch (Lookup.Reference.SourceType)
				{
					case LookupPlus.ReferenceDef.SourceTypes.Table:		sErr = Res.LookupPlus.ErrSpecifyTable;		break;
					case LookupPlus.ReferenceDef.SourceTypes.Sql:		sErr = Res.LookupPlus.ErrSpecifySql;		break;
					case LookupPlus.ReferenceDef.SourceTypes.Variable:	sErr = Res.LookupPlus.ErrSpecifyVariable;	break;
				}
			}

			// Key and value columns are required only once a source statement can be built.
			string sqlQuery = LookupPlusForm.GetReferenceSource(Lookup.Reference, m_componentUI.Variables);

			if (!string.IsNullOrEmpty(sqlQuery))
			{
				if (String.IsNullOrEmpty(Lookup.Reference.KeyColumn))
				{
					sErr = Res.LookupPlus.ErrSpecifyKeyColumn;
				}
				else if (String.IsNullOrEmpty(Lookup.Reference.ValueColumn))
				{
					sErr = Res.LookupPlus.ErrSpecifyValueColumn;
				}
			}

			if (!string.IsNullOrEmpty(sErr))
			{
				bret = false;
				UtilsUI.ShowException(sErr);
			}

			return bret;
		}

		private void comboConnectionsType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_loading)
			{
				// Runs _LoadConnections even during loading so the list matches the restored type.
				Lookup.Reference.ConnectionType =
					(string)comboConnectionsType.Items[comboConnectionsType.SelectedIndex];
			}

			_LoadConnections();
		}

		private void comboConnections_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_loading)
			{
				// May add a runtime connection to the component through _GetConnectionID; no
				// selection stores -1.
				ConnectionManager manager = _GetConnectionManager();
				Lookup.Reference.RuntimeConnectionID =
					manager != null ? _GetConnectionID(manager) : -1;
			}

			_ResetTablesList();
		}

		private void comboTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			object selection = null;
			if (comboTables.SelectedIndex != -1)
			{
				selection =
					this.comboTables.Items[this.comboTables.SelectedIndex];
			}

			// Load columns.
			if (selection is Microsoft.DataTransformationServices.Design.TableInfo)
			{
				string tableName =
					((Microsoft.DataTransformationServices.Design.TableInfo)
					selection).name;

				// While loading, columns always load but Source is left untouched; afterwards they
				// reload only when the chosen table differs from the stored one.
				if (m_loading || Lookup.Reference.Source != tableName)
				{
					if (!m_loading)
					{
						Lookup.Reference.Source = tableName;
					}

					_LoadColumns();
				}
			}
		}

		private void _LoadConnections()
		{
			// Clears the list and selection before refilling it for the current type.
			comboConnections.RemoveAll();
			comboConnections.SelectedIndex = -1;
			comboConnections.Text = string.Empty;

			// Add all connections of selected type.
			int iConnectionsCount = 0;
			Connections connections = m_connectionService.GetConnections();

			if (Lookup.Reference.ConnectionType == Consts.AdoDotNet)
			{
				foreach (ConnectionManager connection in connections)
				{
					// Any creation name starting with the type matches, e.g. "ADO.NET" followed by
					// a provider suffix.
					if (connection.CreationName.CompareTo(Lookup.Reference.ConnectionType) == 0 ||
						connection.CreationName.StartsWith(Lookup.Reference.ConnectionType))
					{
						comboConnections.Add(connection.Name);

						iConnectionsCount++;
					}
				}
			}
			else
			{
				foreach (ConnectionManager connection in connections)
				{
					if (connection.CreationName == Lookup.Reference.ConnectionType)
					{
						comboConnections.Add(connection.Name);

						iConnectionsCount++;
					}
				}
			}

			// The old table and column choices belonged to the previous connection list, so they
			// are cleared.
			_ResetTablesList();
		}

		/// <summary>
		/// Both column combos are cleared first, so an empty source or a failure leaves them empty
		/// and disabled; errors are shown, not rethrown.
		/// </summary>
		private void _LoadColumns()
		{
			try
			{
				new WaitCursor();

				_ResetCombo(comboKeyCols);
				_ResetCombo(comboValueCols);

				string sourceStatement = LookupPlusForm.GetReferenceSource(Lookup.Reference, m_componentUI.Variables);

				if (string.IsNullOrEmpty(sourceStatement))
				{
					return;
				}

				// The third argument is true only for a Table source, telling GetColumns whether
				// sourceStatement names a table.
				m_columnsInfo = DatabaseInfo.GetColumns(
					_GetConnectionManager(), m_componentUI.ServiceProvider,
					Lookup.Reference.SourceType == LookupPlus.ReferenceDef.SourceTypes.Table, sourceStatement);

				foreach (string col in m_columnsInfo.Keys)
				{
					comboKeyCols.Items.Add(col);
					comboValueCols.Items.Add(col);
				}

				// Enabled only here, after columns were read without error.
				comboKeyCols.Enabled = true;
				comboValueCols.Enabled = true;
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private void _ResetTablesList()
		{
			// Only the Table source depends on the connection. SQL and variable sources keep their
			// text when the connection changes, but not the columns read from the old connection.
			if (Lookup.Reference.SourceType != LookupPlus.ReferenceDef.SourceTypes.Table)
			{
				_ResetCombo(comboKeyCols);
				_ResetCombo(comboValueCols);
				return;
			}

			// While loading, the stored table and columns are kept so they can be restored.
			if (!m_loading)
			{
				Lookup.Reference.Source = string.Empty;
				Lookup.Reference.KeyColumn = string.Empty;
				Lookup.Reference.ValueColumn = string.Empty;
			}

			comboTables.RemoveAll();
			comboTables.SelectedIndex = -1;
			comboTables.Text = string.Empty;
			// Marks the table list stale, so the next drop-down fetches tables lazily through
			// _LoadTables.
			comboTables.UpdateTableOrViewCombo = true;
			// Tables can only be listed once a connection is chosen.
			comboTables.Enabled = comboConnections.SelectedIndex != -1;

			_ResetCombo(comboKeyCols);
			_ResetCombo(comboValueCols);
		}

		private void btnNewConn_Click(object sender, EventArgs e)
		{
			try
			{
				ArrayList conns;

				WaitCursor waitCursor = new WaitCursor();
				// CreateConnection shows the new-connection UI and returns the managers created;
				// null or empty means the user cancelled.
				conns = m_connectionService.CreateConnection(Lookup.Reference.ConnectionType);
				waitCursor.Dispose();

				// No connections in list - operation cancelled.
				if (conns == null || conns.Count == 0)
				{
					return;
				}

				ConnectionManager conn = (ConnectionManager)conns[0];

				_LoadConnections();

				// Selecting the new name fires the connection handler, which binds it as the
				// runtime connection.
				comboConnections.SelectedItem = conn.Name;
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private void comboTables_DropDown(object sender, EventArgs e)
		{
			// Fetches tables only when the list was marked stale by _ResetTablesList.
			if (comboTables.UpdateTableOrViewCombo)
			{
				_LoadTables();
			}
		}

		private void _ResetCombo(ComboBox combo)
		{
			combo.Items.Clear();
			combo.SelectedIndex = -1;
			combo.Text = string.Empty;
			// Leaves the combo disabled; _LoadColumns re-enables it after a successful load.
			combo.Enabled = false;
		}

		private void comboKeyCols_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_loading && comboKeyCols.SelectedIndex != -1)
			{
				Lookup.Reference.KeyColumn =
					(string)comboKeyCols.Items[comboKeyCols.SelectedIndex];
			}
		}

		private void comboValueCols_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_loading && comboValueCols.SelectedIndex != -1)
			{
				// Relies on m_columnsInfo holding the current source, which _LoadColumns fills
				// together with this list.
				Lookup.Reference.ValueColumn =
					(string)comboValueCols.Items[comboValueCols.SelectedIndex];

				// Get result column definitions.
				DatabaseInfo.Column colInfo =
					(DatabaseInfo.Column)
					m_columnsInfo[Lookup.Reference.ValueColumn];

				// Update result column from selected source column.
				LookupPlus.ResultDef result = Lookup.Result;
				// Copies type, length, precision, scale and code page so the lookup result column
				// matches the chosen source column.
				result.DataType = colInfo.DataType;
				result.Length = colInfo.Length;
				result.Precision = colInfo.Precision;
				result.Scale = colInfo.Scale;
				result.CodePage = colInfo.CodePage;
			}
		}

		private ConnectionManager _GetConnectionManager()
		{
			ConnectionManager conn = null;

			// Returns null when no connection is selected; otherwise looks the manager up by its
			// name in the package connections.
			if (comboConnections.SelectedIndex != -1)
			{
				Connections connections =
					m_connectionService.GetConnections();

				conn = connections[comboConnections.Items[comboConnections.SelectedIndex]];
			}

			return conn;
		}

		private int _GetConnectionID(ConnectionManager manager)
		{
			int		id = -1;

			IDTSRuntimeConnectionCollection100 conns =
				m_componentUI.ComponentObject.RuntimeConnectionCollection;

			// Reuses a runtime connection already bound to this manager's ID; the loop does not
			// stop early, so the last match wins.
			foreach (IDTSRuntimeConnection100 conn in conns)
			{
				IDTSName100 name = (IDTSName100)conn.ConnectionManager;

				if (name.ID == manager.ID)
				{
					id = conn.ID;
				}
			}

			if (id == -1)
			{
				// No binding exists yet, so a new runtime connection is added to the component and
				// linked to the manager.
				IDTSRuntimeConnection100 conn = conns.New();
				conn.Name = _GetUniqueConnectionName(conns);
				conn.Description = manager.Name;
				conn.ConnectionManagerID = manager.ID;
				conn.ConnectionManager = DtsConvert.GetExtendedInterface(manager);
				id = conn.ID;
			}

			return id;
		}

		private string _GetUniqueConnectionName(IDTSRuntimeConnectionCollection100 connections)
		{
			string name = string.Empty;

			// Tries Connection1, Connection2 and so on; the collection indexer throws for an
			// unknown name, and the first name that throws is returned. With Connection1 and
			// Connection2 taken, it returns Connection3.
			for (int i = 1; ; i++)
			{
				name = string.Format("Connection{0}", i);

				try
				{
					IDTSRuntimeConnection100 conn = connections[name];
				}
				catch (Exception)
				{
					break;
				}
			}

			return name;
		}

		private void _LoadTables()
		{
			new WaitCursor();

			// Fetches the table list from the selected connection.
			ArrayList tables = DatabaseInfo.GetTables(
				_GetConnectionManager(), m_componentUI.ServiceProvider);

			// Calls non-public members of ComboBoxWithTables by reflection: one fills the list,
			// the next clears the pending drop-down selection. Renaming either member in that
			// library makes InvokeMember throw at run time.
			comboTables.GetType().InvokeMember(
				"UpdateTableOrView",
				System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
				null, comboTables, new object[] { tables });

			// Reset selected value to none.
			comboTables.GetType().InvokeMember(
				"dropDownSelectionValue",
				System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
				null, comboTables, new object[] { string.Empty });
		}

		private void rbTable_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_loading)
			{
				// Takes the text already in the source control as the new Source, so switching
				// back restores the earlier entry.
				Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Table;
				Lookup.Reference.Source = comboTables.Text;
			}

			comboTables.Enabled = comboConnections.SelectedIndex != -1;
			editSql.Enabled = false;
			comboVariables.Enabled = false;
		}

		private void rbSql_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_loading)
			{
				Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Sql;
				Lookup.Reference.Source = editSql.Text;
			}

			// The SQL editor is usable only once a connection is chosen.
			editSql.Enabled = comboConnections.SelectedIndex != -1;

			comboTables.Enabled = false;
			comboVariables.Enabled = false;
		}

		private void rbVariable_CheckedChanged(object sender, EventArgs e)
		{
			if (!m_loading)
			{
				Lookup.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Variable;
				Lookup.Reference.Source = comboVariables.Text;
			}

			// The variable list does not depend on the connection, so it is always enabled.
			comboVariables.Enabled = true;

			comboTables.Enabled = false;
			editSql.Enabled = false;
		}

		private void editSql_Leave(object sender, EventArgs e)
		{
			// Columns reload only when the query text actually changed, since reading columns hits
			// the database.
			if (Lookup.Reference.Source != editSql.Text)
			{
				if (!m_loading)
				{
					Lookup.Reference.Source = editSql.Text;
				}

				_LoadColumns();
			}
		}

		private void comboVariables_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignored during loading; the Load handler sets the variable text and loads columns
			// itself.
			if (!m_loading)
			{
				Lookup.Reference.Source = (string)comboVariables.Items[comboVariables.SelectedIndex];

				_LoadColumns();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the fixed connection types are OLEDB, ADO and ADO.NET, and OK and
		/// Cancel are bound as the accept and cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.comboConnectionsType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.comboKeyCols = new System.Windows.Forms.ComboBox();
			this.comboValueCols = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.comboTables = new Microsoft.DataTransformationServices.Design.ComboBoxWithTables();
			this.btnNewConn = new System.Windows.Forms.Button();
			this.comboConnections = new Microsoft.DataWarehouse.Controls.ComboBoxWithImages();
			this.rbTable = new System.Windows.Forms.RadioButton();
			this.rbSql = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.rbVariable = new System.Windows.Forms.RadioButton();
			this.comboVariables = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.editSql = new EditBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(276, 362);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 17;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(357, 362);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 18;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnHelp.Location = new System.Drawing.Point(12, 362);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 16;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Type:";
			// 
			// comboConnectionsType
			// 
			this.comboConnectionsType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnectionsType.FormattingEnabled = true;
			this.comboConnectionsType.Items.AddRange(new object[] {
			"OLEDB",
			"ADO",
			"ADO.NET"});
			this.comboConnectionsType.Location = new System.Drawing.Point(12, 25);
			this.comboConnectionsType.Name = "comboConnectionsType";
			this.comboConnectionsType.Size = new System.Drawing.Size(70, 21);
			this.comboConnectionsType.TabIndex = 1;
			this.comboConnectionsType.SelectedIndexChanged += new System.EventHandler(this.comboConnectionsType_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(85, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Connection:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(9, 310);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(67, 13);
			this.label4.TabIndex = 12;
			this.label4.Text = "Key Column:";
			// 
			// comboKeyCols
			// 
			this.comboKeyCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboKeyCols.Enabled = false;
			this.comboKeyCols.FormattingEnabled = true;
			this.comboKeyCols.Location = new System.Drawing.Point(12, 326);
			this.comboKeyCols.Name = "comboKeyCols";
			this.comboKeyCols.Size = new System.Drawing.Size(200, 21);
			this.comboKeyCols.TabIndex = 13;
			this.comboKeyCols.SelectedIndexChanged += new System.EventHandler(this.comboKeyCols_SelectedIndexChanged);
			// 
			// comboValueCols
			// 
			this.comboValueCols.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboValueCols.Enabled = false;
			this.comboValueCols.FormattingEnabled = true;
			this.comboValueCols.Location = new System.Drawing.Point(232, 326);
			this.comboValueCols.Name = "comboValueCols";
			this.comboValueCols.Size = new System.Drawing.Size(200, 21);
			this.comboValueCols.TabIndex = 15;
			this.comboValueCols.SelectedIndexChanged += new System.EventHandler(this.comboValueCols_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(229, 310);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(75, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Value Column:";
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// comboTables
			// 
			this.comboTables.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboTables.Enabled = false;
			this.comboTables.FormattingEnabled = true;
			this.comboTables.ImageList = this.imageList;
			this.comboTables.Location = new System.Drawing.Point(12, 88);
			this.comboTables.Name = "comboTables";
			this.comboTables.Size = new System.Drawing.Size(420, 22);
			this.comboTables.TabIndex = 6;
			this.comboTables.UpdateTableOrViewCombo = true;
			this.comboTables.SelectedIndexChanged += new System.EventHandler(this.comboTables_SelectedIndexChanged);
			this.comboTables.DropDown += new System.EventHandler(this.comboTables_DropDown);
			// 
			// btnNewConn
			// 
			this.btnNewConn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNewConn.Location = new System.Drawing.Point(357, 25);
			this.btnNewConn.Name = "btnNewConn";
			this.btnNewConn.Size = new System.Drawing.Size(75, 23);
			this.btnNewConn.TabIndex = 4;
			this.btnNewConn.Text = "&New";
			this.btnNewConn.UseVisualStyleBackColor = true;
			this.btnNewConn.Click += new System.EventHandler(this.btnNewConn_Click);
			// 
			// comboConnections
			// 
			this.comboConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.comboConnections.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnections.FormattingEnabled = true;
			this.comboConnections.ImageList = this.imageList;
			this.comboConnections.Location = new System.Drawing.Point(88, 25);
			this.comboConnections.Name = "comboConnections";
			this.comboConnections.Size = new System.Drawing.Size(263, 22);
			this.comboConnections.TabIndex = 3;
			this.comboConnections.SelectedIndexChanged += new System.EventHandler(this.comboConnections_SelectedIndexChanged);
			// 
			// rbTable
			// 
			this.rbTable.AutoSize = true;
			this.rbTable.Checked = true;
			this.rbTable.Location = new System.Drawing.Point(12, 65);
			this.rbTable.Name = "rbTable";
			this.rbTable.Size = new System.Drawing.Size(83, 17);
			this.rbTable.TabIndex = 5;
			this.rbTable.TabStop = true;
			this.rbTable.Text = "Table / View";
			this.rbTable.UseVisualStyleBackColor = true;
			this.rbTable.CheckedChanged += new System.EventHandler(this.rbTable_CheckedChanged);
			// 
			// rbSql
			// 
			this.rbSql.AutoSize = true;
			this.rbSql.Location = new System.Drawing.Point(12, 116);
			this.rbSql.Name = "rbSql";
			this.rbSql.Size = new System.Drawing.Size(77, 17);
			this.rbSql.TabIndex = 7;
			this.rbSql.Text = "SQL Query";
			this.rbSql.UseVisualStyleBackColor = true;
			this.rbSql.CheckedChanged += new System.EventHandler(this.rbSql_CheckedChanged);
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(12, 303);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(420, 2);
			this.label3.TabIndex = 11;
			// 
			// rbVariable
			// 
			this.rbVariable.AutoSize = true;
			this.rbVariable.Location = new System.Drawing.Point(12, 247);
			this.rbVariable.Name = "rbVariable";
			this.rbVariable.Size = new System.Drawing.Size(90, 17);
			this.rbVariable.TabIndex = 9;
			this.rbVariable.TabStop = true;
			this.rbVariable.Text = "From Variable";
			this.rbVariable.UseVisualStyleBackColor = true;
			this.rbVariable.CheckedChanged += new System.EventHandler(this.rbVariable_CheckedChanged);
			// 
			// comboVariables
			// 
			this.comboVariables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboVariables.FormattingEnabled = true;
			this.comboVariables.Location = new System.Drawing.Point(12, 270);
			this.comboVariables.Name = "comboVariables";
			this.comboVariables.Size = new System.Drawing.Size(420, 21);
			this.comboVariables.TabIndex = 10;
			this.comboVariables.SelectedIndexChanged += new System.EventHandler(this.comboVariables_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label6.Location = new System.Drawing.Point(12, 58);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(420, 2);
			this.label6.TabIndex = 19;
			// 
			// editSql
			// 
			this.editSql.Enabled = false;
			this.editSql.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.editSql.Format = "sql";
			this.editSql.Location = new System.Drawing.Point(12, 131);
			this.editSql.MinimumSize = new System.Drawing.Size(300, 100);
			this.editSql.Name = "editSql";
			this.editSql.ShowFormat = false;
			this.editSql.Size = new System.Drawing.Size(420, 110);
			this.editSql.TabIndex = 8;
			this.editSql.Leave += new System.EventHandler(this.editSql_Leave);
			// 
			// ReferenceDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(444, 394);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.comboVariables);
			this.Controls.Add(this.rbVariable);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.editSql);
			this.Controls.Add(this.rbSql);
			this.Controls.Add(this.rbTable);
			this.Controls.Add(this.comboConnections);
			this.Controls.Add(this.btnNewConn);
			this.Controls.Add(this.comboTables);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.comboValueCols);
			this.Controls.Add(this.comboKeyCols);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboConnectionsType);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 290);
			this.Name = "ReferenceDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Reference Setup";
			this.Load += new System.EventHandler(this.ReferenceDlg_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
