/*
 * Edits the reference side of a lookup definition: the connection type, the connection, a source
 * (table, SQL expression or variable) and the key and value columns. On load it copies
 * `Lookup.Reference` into the controls, and each change in the controls resets the dependent ones
 * below it: connection type, then connection, then tables, then columns. Column names are fetched
 * from the chosen connection and cached in `m_columnsInfo`, and every change of source sets that
 * cache to null before reloading it. OK validates the inputs, then writes them back into `Lookup`,
 * including the value column's data-type details.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using WelreRio.SqlServer.SSIS.LookupPlus;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Design;
using RTWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.ssis-tools.example/ssis/lookup#reference")]
	internal partial class ReferenceDlg : Form
	{
		/// <summary>
		/// Read in the `Load` handler and written back on OK, so it must be assigned before the
		/// form is shown.
		/// </summary>
		public LookupDef Lookup;

		DtsComponentUI m_componentUI;
		IDtsConnectionService m_connectionService;
		/// <summary>
		/// Cache keyed by column name, holding the `SsisConnection.Column` objects for the current
		/// source; null means a fresh query is needed, and `_StoreProps` reads the value column's
		/// type details from it.
		/// </summary>
		SortedList m_columnsInfo;
		TaskHost m_taskHost;

		ExpressionEvaluator m_evaluator;

		ToolTip m_tooltip;

		/// <summary>
		/// Last table and SQL text whose columns were loaded, used to skip reloads when the
		/// selection or text has not changed.
		/// </summary>
		string m_prevTable = string.Empty;
		string m_prevSql = string.Empty;

		public ReferenceDlg(DtsComponentUI componentUI)
		{
			m_componentUI = componentUI;

			// Do not alter the background when drawing a transparent control over this control
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			InitializeComponent();

			// Load all available connection types' icons and field names.
			PipelineUtils.LoadConnectionIconsToImageList(imageList);

			// Set the table or views list.
			comboTables.WithNamedQueries = false;
			comboTables.WithSynonyms = false;
			comboTables.ServiceProvider = m_componentUI.ServiceProvider;

			// Get the connection service.
			m_connectionService =
				m_componentUI.ServiceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

			m_tooltip = new ToolTip();
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			m_tooltip.ShowAlways = true;
			m_tooltip.SetToolTip(btnBuilder, Res.LookupPlus.BuilderTT);
			m_tooltip.SetToolTip(btnValidate, Res.LookupPlus.ValidateTT);

			// Reads the base class's non-public `pipelineTaskDesigner` field through reflection to
			// reach the task host, whose variable dispenser feeds both the evaluator and the
			// expression builder.
			object pipelineTaskDesigner = m_componentUI.GetType().BaseType.InvokeMember("pipelineTaskDesigner", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance, null, m_componentUI, new object[] { });
			m_taskHost = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

			// SQL text is treated as an expression and evaluated with the component's locale
			// against the dispenser's inner `m_dispenser` object, read through `Utils.GetField`.
			m_evaluator = new ExpressionEvaluator(m_componentUI.ComponentObject.LocaleID, (RTWrapper.IDTSVariableDispenser90)Utils.GetField(m_taskHost.VariableDispenser, "m_dispenser"));

			// Only user variables are offered as a variable source; system variables are skipped.
			foreach (Variable v in m_componentUI.Variables)
				if (!v.SystemVariable)
					comboVariables.Items.Add(v.Name);
		}

		private void ReferenceDlg_Load(object sender, EventArgs e)
		{
			_LoadProps();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// `btnOK` carries `DialogResult.OK` from the designer, so setting `None` on failure
			// keeps the dialog open for correction.
			if (_Validate())
			{
				_StoreProps();
				DialogResult = DialogResult.OK;
			}
			else
			{
				DialogResult = DialogResult.None;
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		/// <summary>
		/// Collects at most one message, shows it through `UtilsUI.ShowException`, and returns
		/// false if there was one. CACHE+ needs only a connection name. Key and value columns are
		/// required only when a table or evaluated SQL source was obtained, so a variable source or
		/// a failed evaluation is not checked for columns.
		/// </summary>
		private bool _Validate()
		{
			bool _IsValid = true;

			string _ErrorMessage = string.Empty;

			// Validate connection presence.
			if (comboConnectionsType.Text == "CACHE+")
			{
				if (string.IsNullOrEmpty(comboConnections.Text))
					_ErrorMessage = Res.Common.InvalidConnection;
			}
			else
			{
				string source = string.Empty;

				if (rbTable.Checked)
				{
					source = comboTables.Text;

					if (string.IsNullOrEmpty(source)) _ErrorMessage = Res.LookupPlus.ErrSpecifyTable;
				}
				else if (rbSql.Checked)
				{
					if (string.IsNullOrEmpty(editSql.Text)) _ErrorMessage = Res.LookupPlus.ErrSpecifySql;
					else
					{
						// The SQL box holds an expression, so its evaluated text is what serves as
						// the source. An evaluation error is reported as the validation message.
						try { source = m_evaluator.Evaluate(editSql.Text); }
						catch (Exception exception) { _ErrorMessage = exception.Message; }
					}
				}
				else if (rbVariable.Checked)
				{
					if (string.IsNullOrEmpty(comboVariables.Text)) _ErrorMessage = Res.LookupPlus.ErrSpecifyVariable;
				}

				// Source stays empty for the variable option and when evaluation throws, which
				// skips the column checks.
				if (!string.IsNullOrEmpty(source))
				{

					if (string.IsNullOrEmpty(comboKeyCols.Text)) _ErrorMessage = Res.LookupPlus.ErrSpecifyKeyColumn; 
					else if (string.IsNullOrEmpty(comboValueCols.Text)) _ErrorMessage = Res.LookupPlus.ErrSpecifyValueColumn;
				}
			}

			// Show errors in meessage box.
			if (!string.IsNullOrEmpty(_ErrorMessage))
			{
				_IsValid = false; UtilsUI.ShowException(_ErrorMessage);
			}

			return _IsValid;
		}

		private void _LoadProps()
		{
			// Setting the type fires `comboConnectionsType_SelectedIndexChanged`, which fills the
			// connection list; the connection name can only be selected after that.
			comboConnectionsType.SelectedItem = Lookup.Reference.ConnectionType;

			if (!string.IsNullOrEmpty(Lookup.Reference.RuntimeConnectionName))
			{
				// Maps the stored runtime connection name back to its connection manager so the
				// combo can select it by display name.
				RTWrapper.IDTSName90 cm = (RTWrapper.IDTSName90)m_componentUI.ComponentObject.RuntimeConnectionCollection[Lookup.Reference.RuntimeConnectionName].ConnectionManager;
				if (cm != null)	comboConnections.SelectedItem = cm.Name;
			}

			switch(Lookup.Reference.SourceType)
			{
				case ReferenceDef.SourceTypes.Table:
				{
					if (!string.IsNullOrEmpty(Lookup.Reference.Source))
					{
						// `m_prevTable` is set before the table is selected, so
						// `comboTables_SelectedIndexChanged` sees no change and skips its own
						// column reload.
						m_prevTable = Lookup.Reference.Source;
						_LoadTables();

						TableInfo tableInfo = new TableInfo();
						tableInfo.objectType = TableInfoObjectType.Table;
						tableInfo.name = Lookup.Reference.Source;
						comboTables.SelectedItem = tableInfo;
					}
					rbTable.Checked = true;
					break;
				}
				case ReferenceDef.SourceTypes.Query:
				{
					// The text must be in place before `rbSql` is checked, because the
					// `CheckedChanged` handler evaluates it to load the columns.
					editSql.Text = Lookup.Reference.Source;
					rbSql.Checked = true;
					break;
				}
				case ReferenceDef.SourceTypes.Variable:
				{
					comboVariables.Text = Lookup.Reference.Source;
					rbVariable.Checked = true;
					break;
				}
			}


			// These selections succeed only if the column lists were filled by the steps above;
			// otherwise the combos stay unselected.
			comboKeyCols.SelectedItem = Lookup.Reference.KeyColumn;
			comboValueCols.SelectedItem = Lookup.Reference.ValueColumn;
		}

		private void _StoreProps()
		{
			Lookup.Reference.ConnectionType = comboConnectionsType.Text;
			// Resolving the name also creates or rebinds the component's runtime connection to the
			// chosen manager.
			Lookup.Reference.RuntimeConnectionName = _GetConnectionName();

			// CACHE+ keeps no source or columns, so they are cleared and the result definition is
			// reset.
			if (Lookup.Reference.ConnectionType == "CACHE+")
			{
				Lookup.Reference.Source = string.Empty;
				Lookup.Reference.KeyColumn = string.Empty;
				Lookup.Reference.ValueColumn = string.Empty;
				Lookup.Result.Reset();

				return;
			}

			if (rbTable.Checked)
			{
				Lookup.Reference.SourceType = ReferenceDef.SourceTypes.Table;
				Lookup.Reference.Source = comboTables.Text;
			}
			else if (rbSql.Checked)
			{
				Lookup.Reference.SourceType = ReferenceDef.SourceTypes.Query;
				Lookup.Reference.Source = editSql.Text;
			}
			else if (rbVariable.Checked)
			{
				Lookup.Reference.SourceType = ReferenceDef.SourceTypes.Variable;
				Lookup.Reference.Source = comboVariables.Text;
			}

			Lookup.Reference.KeyColumn = comboKeyCols.Text;
			Lookup.Reference.ValueColumn = comboValueCols.Text;

			// Copies type, length, precision, scale and code page of the chosen value column into
			// the result definition, looked up in the cache filled by `_LoadColumns`.
			if (!string.IsNullOrEmpty(Lookup.Reference.ValueColumn))
			{
				SsisConnection.Column column = (SsisConnection.Column)m_columnsInfo[Lookup.Reference.ValueColumn];
				ResultDef result = Lookup.Result;
				result.DataType = column.DataType;
				result.Length = column.Length;
				result.Precision = column.Precision;
				result.Scale = column.Scale;
				result.CodePage = column.CodePage;
			}

		}

		/// <summary>
		/// Reloads connections for the new type; CACHE+ disables every source and column control,
		/// and any other type enables the source controls.
		/// </summary>
		private void comboConnectionsType_SelectedIndexChanged(object sender, EventArgs e)
		{
			_LoadConnections();

			bool enabled = true;

			if (comboConnectionsType.Text == "CACHE+")
			{
				enabled = false;
				_ResetCombo(comboKeyCols);
				_ResetCombo(comboValueCols);
			}

			// Enable/disable controls.
			rbTable.Enabled = comboTables.Enabled = enabled;
			rbSql.Enabled = editSql.Enabled = btnBuilder.Enabled = btnValidate.Enabled = enabled;
			rbVariable.Enabled = comboVariables.Enabled = enabled;
		}

		private void comboConnections_SelectedIndexChanged(object sender, EventArgs e)
		{
			_ResetTablesList();
		}

		/// <summary>
		/// Reloads columns only when the selected table name differs from the last loaded one.
		/// </summary>
		private void comboTables_SelectedIndexChanged(object sender, EventArgs e)
		{
			object selectedItem = null;
			if (comboTables.SelectedIndex != -1) selectedItem = comboTables.Items[comboTables.SelectedIndex];

			if (selectedItem is TableInfo)
			{
				string tableName = ((TableInfo)selectedItem).name;
				if (tableName != m_prevTable)
				{
					m_prevTable = tableName;
					m_columnsInfo = null;
					_LoadColumns();
				}
			}
		}

		/// <summary>
		/// Lists the package's connection managers whose creation name matches the selected type,
		/// then resets the tables and columns that depended on the old connection.
		/// </summary>
		private void _LoadConnections()
		{
			// Reset combos.
			comboConnections.RemoveAll();
			comboConnections.SelectedIndex = -1;
			comboConnections.Text = string.Empty;
			m_columnsInfo = null;

			string creationName = comboConnectionsType.Text;

			// Get all the connectios in the package.
			Connections pkgConnections = m_connectionService.GetConnections();
			// Loop through the connections.
			foreach (ConnectionManager conn in pkgConnections)
			{
				// If the connection types match, add it to the connections list.
				// Consts.AdoDotNet = 'ADO.NET'
				if (creationName == "ADO.NET")
				{
					// Below is a "forced" way of getting SqlConnection and other ado.net connections to be listed under ADO.NET connections.
					// The reason for this is that for some (unknown, yet) reason the connection type in the package file is some ADO.NET type,
					// but under Connections service they are enumerated as "SqlConnection", "OleDb Connection" etc.
					if (conn.CreationName.CompareTo(creationName) == 0 ||
						conn.CreationName.StartsWith(creationName))
						comboConnections.Add(conn.Name);
				}
				else if (conn.CreationName == creationName)
					comboConnections.Add(conn.Name);
			}

			// Reset the tables combo.
			_ResetTablesList();
		}

		/// <summary>
		/// Fills both column combos from the current table or evaluated SQL text. For a variable
		/// source, or an empty table or SQL text, the combos are left cleared and disabled. It
		/// queries the connection only when the cache is null, and any failure, including an
		/// evaluation error, is shown to the user.
		/// </summary>
		private void _LoadColumns()
		{
			try
			{
				WaitCursor waitCursor = new WaitCursor();

				_ResetCombo(comboKeyCols);
				_ResetCombo(comboValueCols);

				string source = string.Empty;

				if (rbTable.Checked)
				{
					source = comboTables.Text;
				}
				else if (rbSql.Checked)
				{
					source = m_evaluator.Evaluate(editSql.Text);
				}

				if (string.IsNullOrEmpty(source))
				{
					return;
				}

				if (m_columnsInfo == null)
				{
					using (SsisConnection sqlCon = new SsisConnection())
					{
						sqlCon.ConnectionManager = _GetConnectionManager();
						// If `Init` returns false, the cache stays null and the method returns
						// with the combos still empty.
						if (sqlCon.Init(false))
						{
							m_columnsInfo = new SortedList();

							m_columnsInfo = sqlCon.GetSortedColumns(rbTable.Checked, source);
						}
					}
				}

				// list columns to reference lookup panel in source table columns tree view
				if (m_columnsInfo == null) return;

				foreach (string s in m_columnsInfo.Keys)
				{
					comboKeyCols.Items.Add(s);
					comboValueCols.Items.Add(s);
				}

				comboKeyCols.Enabled = true;
				comboValueCols.Enabled = true;
			}
			catch(Exception exeption)
			{
				UtilsUI.ShowException(exeption);
			}
		}

		/// <summary>
		/// In SQL or variable mode only the column state is cleared; in table mode the table list
		/// is also emptied and marked for a lazy reload on the next drop-down.
		/// </summary>
		private void _ResetTablesList()
		{
			// Tables should only be reset when the user picks a new connection.

			if (!rbTable.Checked)
			{
				m_columnsInfo = null;
				_ResetCombo(comboKeyCols);
				_ResetCombo(comboValueCols);
				return;
			}

			comboTables.RemoveAll();
			comboTables.SelectedIndex = -1;
			comboTables.Text = string.Empty;
			// By setting the update flag to true, the next time
			// the table is dropped down, it loads the tables.
			comboTables.UpdateTableOrViewCombo = true;
			// The table combo stays disabled until a connection is selected and the type is not
			// CACHE+.
			comboTables.Enabled = comboConnectionsType.Text != "CACHE+" && comboConnections.SelectedIndex != -1;
			// Invalidate the cached columns information.
			m_columnsInfo = null;

			_ResetCombo(comboKeyCols);
			_ResetCombo(comboValueCols);
		}

		private void btnNewConn_Click(object sender, EventArgs e)
		{
			try
			{
				// The wait cursor will set the cursor to an hourglass until disposed.
				WaitCursor waitCursor = new WaitCursor();
				// `CreateConnection` opens the connection-creation UI; only the first returned
				// manager is used, and a null or empty result leaves the dialog unchanged.
				ArrayList list = m_connectionService.CreateConnection(comboConnectionsType.Text);
				waitCursor.Dispose();
				if (list != null && list.Count > 0)
				{
					ConnectionManager newConn = (ConnectionManager)list[0];
					// Load a new list of connections, with the new one included.
					_LoadConnections();
					comboConnections.SelectedItem = newConn.Name;
				}
			}
			catch (Exception exception)
			{
				UtilsUI.ShowException(exception);
			}
		}

		private void comboTables_DropDown(object sender, EventArgs e)
		{
			// Load the tables only when the user clicks on the combo's dropdown.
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
			combo.Enabled = false;
		}

		/// <summary>
		/// Returns null when no connection is selected; otherwise finds the package connection by
		/// the combo's display name.
		/// </summary>
		private ConnectionManager _GetConnectionManager()
		{
			ConnectionManager conn = null;

			// Check to see if the selection is not empty.
			if (comboConnections.SelectedIndex != -1)
			{
				Connections pkgConnections = m_connectionService.GetConnections();
				// Find the selected connection in the list of SSIS connections.
				conn = (ConnectionManager)pkgConnections[comboConnections.Text];
			}
			return conn;
		}

		/// <summary>
		/// Reuses the first runtime connection of the component that has no manager or is already
		/// bound to the chosen manager's ID; otherwise adds a new one with a generated name and the
		/// manager's name as description. The result is then bound to the manager, and its name is
		/// returned. Returns an empty string when no connection is selected.
		/// </summary>
		private string _GetConnectionName()
		{
			IDTSRuntimeConnection90 _RTConnection = null;

			ConnectionManager cm = _GetConnectionManager();

			if (cm == null) return string.Empty;

			IDTSRuntimeConnectionCollection90 connections = m_componentUI.ComponentObject.RuntimeConnectionCollection;

			foreach (IDTSRuntimeConnection90 rtc in connections)
			{
				RTWrapper.IDTSName90 name = (RTWrapper.IDTSName90)rtc.ConnectionManager;
				if (name == null || name.ID == cm.ID)
				{
					_RTConnection = rtc;
					break;
				}
			}

			if (_RTConnection == null)
			{
				_RTConnection = connections.New();
				_RTConnection.Name = _GetUniqueConnectionName(connections);
				_RTConnection.Description = cm.Name;
			}

			_RTConnection.ConnectionManagerID = cm.ID;
			_RTConnection.ConnectionManager = DtsConvert.ToConnectionManager90(cm);

			return _RTConnection.Name;
		}

		/// <summary>
		/// Probes `Connection1`, `Connection2` and so on until the collection's indexer throws for
		/// a missing name. For example, with `Connection1` and `Connection2` present it returns
		/// `Connection3`.
		/// </summary>
		private string _GetUniqueConnectionName(IDTSRuntimeConnectionCollection90 connections)
		{
			string name = string.Empty;

			int i = 1;

			while(true)
			{
				name = string.Format("Connection{0}", i);
				try
				{
					IDTSRuntimeConnection90 conn = connections[name];
				}
				catch (Exception)
				{
					break;
				}
				++i;
			}

			return name;
		}

		/// <summary>
		/// Fetches tables and views for the selected connection and passes them to the combo
		/// through its non-public `UpdateTableOrView` method, then clears its non-public
		/// `dropDownSelectionValue` field through reflection. Errors are shown, not thrown.
		/// </summary>
		private void _LoadTables()
		{
			WaitCursor waitCursor = new WaitCursor();

			try
			{
				// Get the list of tables and views from the SqlConnection or from the OleDbConnection.
				ArrayList tables = UtilsUI.GetTables(_GetConnectionManager(), m_componentUI.ServiceProvider);

				comboTables.GetType().InvokeMember("UpdateTableOrView", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, comboTables, new object[] { tables });
				comboTables.GetType().InvokeMember("dropDownSelectionValue", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, comboTables, new object[] { string.Empty });
			}
			catch (Exception exception)
			{
				UtilsUI.ShowException(exception);
			}
		}

		private class Consts
		{
			public const string AdoDotNet = "ADO.NET";
		}

		/// <summary>
		/// `CheckedChanged` fires both when a radio button is checked and when it is unchecked.
		/// Each of these three handlers disables the other modes' inputs, drops the column cache
		/// and reloads the columns.
		/// </summary>
		private void rbTable_CheckedChanged(object sender, EventArgs e)
		{
			comboTables.Enabled = comboConnectionsType.Text != "CACHE+" && comboConnections.SelectedIndex != -1;
			editSql.Enabled = btnBuilder.Enabled = btnValidate.Enabled = comboVariables.Enabled = false;

			m_columnsInfo = null;
			_LoadColumns();
		}

		private void rbSql_CheckedChanged(object sender, EventArgs e)
		{
			editSql.Enabled = comboConnectionsType.Text != "CACHE+" && comboConnections.SelectedIndex != -1;
			btnBuilder.Enabled = btnValidate.Enabled = editSql.Enabled;
			comboTables.Enabled = comboVariables.Enabled = false;

			m_columnsInfo = null;
			_LoadColumns();
		}

		private void rbVariable_CheckedChanged(object sender, EventArgs e)
		{
			// A variable source needs no selected connection, only a type other than CACHE+.
			comboVariables.Enabled = comboConnectionsType.Text != "CACHE+";
			comboTables.Enabled = editSql.Enabled = btnBuilder.Enabled = btnValidate.Enabled = false;

			m_columnsInfo = null;
			_LoadColumns();
		}

		/// <summary>
		/// Reloads columns on focus loss only if the SQL text changed since the last time focus
		/// left the box.
		/// </summary>
		private void editSql_Leave(object sender, EventArgs e)
		{
			if (editSql.Text != m_prevSql)
			{
				m_prevSql = editSql.Text;
				m_columnsInfo = null;
				_LoadColumns();
			}
		}

		/// <summary>
		/// Opens the expression builder on the current SQL text; on OK the result replaces the text
		/// and the columns are reloaded.
		/// </summary>
		private void btnBuilder_Click(object sender, EventArgs e)
		{
			using (Microsoft.DataTransformationServices.Controls.ExpressionBuilder dlg = Microsoft.DataTransformationServices.Controls.ExpressionBuilder.Instantiate(
					m_componentUI.Variables, 
					m_taskHost.VariableDispenser,
					editSql.Text))
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					editSql.Text = dlg.Expression;
					_LoadColumns();
				}
			}
		}

		/// <summary>
		/// Reloading the columns evaluates the expression and queries the connection, so any error
		/// appears in a message box.
		/// </summary>
		private void btnValidate_Click(object sender, EventArgs e)
		{
			_LoadColumns();
		}

		/// <summary>
		/// Key and value must differ: choosing the column already picked on the other side clears
		/// that other side. For example, picking `Id` as key while value is `Id` leaves the value
		/// empty.
		/// </summary>
		private void comboKeyCols_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboKeyCols.Text.Equals(comboValueCols.Text))
			{
				comboValueCols.SelectedIndex = -1;
				comboValueCols.Text = string.Empty;
			}
		}

		private void comboValueCols_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboValueCols.Text.Equals(comboKeyCols.Text))
			{
				comboKeyCols.SelectedIndex = -1;
				comboKeyCols.Text = string.Empty;
			}
		}
	}
}
