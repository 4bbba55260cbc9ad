/*
 * Implements an editor page where the user picks a connection type, a connection, and either a
 * table or free SQL text, kept in the component's Connection, SqlSelect and
 * StringDefaultsIsUnicode properties. LoadData reads these back into the controls, recovering a
 * table choice by stripping the fixed "SELECT * FROM " prefix that PageSaveState adds when saving.
 * PageSaveState, hooked to SavePageState, writes the controls back and rebuilds metadata only when
 * the connection plus query text differs from selectConn. Changing the type rebuilds the
 * connection list, changing the connection clears the table list, and the table list is fetched
 * lazily when the drop-down opens. ValidateSql backs both the validate button and page validation.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Expressions;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.ssis-help.example/ssis/query")]
    internal sealed partial class QueryGeneralPage : BaseDataFlowComponentPage
	{
        public QueryGeneralPage()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();

            // Ties saving to the base page's save event so PageSaveState runs whenever the page
            // state is saved.
            SavePageState += PageSaveState;

            PipelineUtils.LoadConnectionIconsToImageList(imgConnections);

            cbxTables.WithNamedQueries = false;
            cbxTables.WithSynonyms = false;

            // Delays are in milliseconds: shown after one second, kept for five.
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(btnValidate, Res.Query.ValidateTT);
        }

		//#############################################################################
		//#
		//#		Properties
		//#

		private string SqlSelect
		{
			get { return GetPropertyAsString(P.SqlSelect); }
			set { SetProperty(P.SqlSelect, value); }
		}

        private bool StringDefaultsIsUnicode
        {
            // Reads as true when the property has no stored value.
            get { return GetPropertyAsBool(P.StringDefaultsIsUnicode, true); }
            set { SetProperty(P.StringDefaultsIsUnicode, value); }
        }

        //#############################################################################
        //#
        //#		BaseComponentPage
        //#

        protected override void LoadData()
		{
			// Skips loading while the editor form is hidden; the controls are filled only once it
			// is shown.
			if (!ParentForm.Visible)
			{
				return;
			}

			try
			{
				ConnectionManager conn = GetConnectionManager(Connection);
				if (conn != null)
				{
					// Any ADO.NET creation name collapses to the single "ADO.NET" item, matching
					// how RefreshConnections filters by prefix.
					cbxConnectionType.SelectedItem = conn.CreationName.StartsWith(Consts.AdoDotNet) ? Consts.AdoDotNet : conn.CreationName;
				}

				RefreshConnections();

				if (conn != null)
				{
					cbxConnections.SelectedItem = conn.Name;
				}

				// Clearing both first ensures that checking one below raises CheckedChanged, so
				// RadioButton_CheckedChanged recomputes which controls are enabled.
				rbTable.Checked = rbSql.Checked = false;

				string table = GetTableNameFromSqlSelect();
				if (!string.IsNullOrEmpty(table))
				{
					GetTablesForCbxTables();
					cbxTables.Text = table;
				}
		
				// Table mode is chosen when there is no query yet, or when the parsed table name
				// reads back from the combo unchanged; any other query opens in SQL mode with its
				// text.
				if (string.IsNullOrEmpty(SqlSelect) || (!string.IsNullOrEmpty(table) && cbxTables.Text == table))
				{
					rbTable.Checked = true;
				}
				else
				{
					rbSql.Checked = true;
					edSql.Text = SqlSelect;
				}

			    cbxStringDefaultsIsUnicode.Checked = StringDefaultsIsUnicode;

				// Remembers what was loaded so PageSaveState can tell whether metadata must be
				// rebuilt.
				selectConn = Connection + SqlSelect;
				edSql.Variables = GetVariables(true, null);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		protected override bool DoHidePage(out string ErrMsg)
		{
			ErrMsg = string.Empty;
			Visible = false;
			return SavePage();
		}

		//#############################################################################
		//#
		//#		BaseComponentPage overrides
		//#

		private bool PageSaveState(object sender, EventArgs eventArgs)
		{
			bool result = true;

			try
			{
				Connection = cbxConnections.Text;

				if (rbTable.Checked)
				{
				    // Table mode always stores "SELECT * FROM " plus the table text, the form
				    // GetTableNameFromSqlSelect parses back.
				    SqlSelect = Consts.TableSelectStart + cbxTables.Text;
				}
				else
                if (rbSql.Checked)
				{
					SqlSelect = edSql.Text;
				}
				else
				{
					// Reached only when neither radio button is checked, as right after LoadData
					// clears both before choosing one.
					throw new Exception(Res.Common.InvalidSelect);
				}

			    StringDefaultsIsUnicode = cbxStringDefaultsIsUnicode.Checked;

				string select = Connection + SqlSelect;
				// Metadata is rebuilt only for a non-empty connection whose connection plus query
				// text changed since load or the last save.
				if (!string.IsNullOrEmpty(Connection) && select != selectConn)
				{
					selectConn = select;
					SetupMetadata(true);
				}
			}
			catch (Exception ex)
			{
				// On failure the page is shown again with the error and the save reports false.
				ShowPage();
				DisplayErrorMessage(ex);
				result = false;
			}

			return result;
		}

		protected override PageValidationStatus ValidatePageInternal(out string ErrMsg)
		{
			// Stays Undefined when every check passes; only failures set a status.
			PageValidationStatus status = PageValidationStatus.Undefined;
			ErrMsg = string.Empty;

			if (string.IsNullOrEmpty(Connection))
			{
				ErrMsg = Res.Common.InvalidConnection;
				status = PageValidationStatus.Failed;
			}
			else
			if (rbTable.Checked && string.IsNullOrEmpty(cbxTables.Text))
			{
				ErrMsg = Res.Query.ErrSpecifyTable;
				status = PageValidationStatus.Failed;
			}
			else
			if (rbSql.Checked)
			{
				try
				{
					ValidateSql();
				}
				catch (Exception ex)
				{
					ErrMsg = ex.Message;
					status = PageValidationStatus.Failed;
				}				
			}

			return status;
		}

		//#################################################################################################################
		//#
		//#		Helpers
		//#

        private void RefreshConnections()
        {
			// Clearing the list also drops the current selection, so the table list is reset
			// through RefreshTables at the end.
			cbxConnections.RemoveAll();
			cbxConnections.SelectedIndex = -1;
			cbxConnections.Text = string.Empty;

			string type = cbxConnectionType.Text;

			foreach (ConnectionManager cm in GetConnections())
			{
				if (cm.CreationName == type || (type == Consts.AdoDotNet && cm.CreationName.StartsWith(type)))
				{
					cbxConnections.Add(cm.Name);
				}
			}

			RefreshTables();
		}

        private void RefreshTables()
        {
			cbxTables.RemoveAll();
			cbxTables.SelectedIndex = -1;
			cbxTables.Text = string.Empty;
			// Setting this flag makes the next drop-down of cbxTables reload the table list
			// through GetTablesForCbxTables.
			cbxTables.UpdateTableOrViewCombo = true;
			cbxTables.Enabled = cbxConnections.SelectedIndex != -1 && rbTable.Checked;
        }

        private void GetTablesForCbxTables()
        {
			WaitCursor wc = new WaitCursor();

			try
			{				
				System.Collections.ArrayList tables = UtilsUI.GetTables(GetConnectionManager(Connection), ServiceProvider);

				// Fills the combo and clears its filter through non-public members found by name;
				// if the fetch or either call throws, the exception is shown to the user and the
				// list is left as it was.
				cbxTables.GetType().InvokeMember("ComboFiles", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, cbxTables, new object[] { tables });
				cbxTables.GetType().InvokeMember("_filter", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, cbxTables, new object[] { string.Empty });
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				wc.Dispose();
			}
        }

        private void ValidateSql()
        {
			if (string.IsNullOrEmpty(edSql.Text))
			{
                throw new Exception(Res.Query.ErrSpecifySql);
			}

			using (SsisConnection conn = new SsisConnection())
			{
                conn.ConnectionManager = GetConnectionManager(Connection);
				// When Init returns false nothing is checked and no exception is raised, so
				// validation passes.
				if (conn.Init(false))
				{
					// Variable placeholders are replaced by their values, dates in international
					// form and numbers in invariant form, before the query goes to
					// GetSortedColumns; its exceptions reach the caller.
					string sql = VariablesPlaceholdersHelper.ReplaceValues(edSql.Text, Component, VariableValueFormatter.ToInternationalDate, VariableValueFormatter.ToInvariantNumber, null);
					conn.GetSortedColumns(false, sql);
				}
			}
        }

        //#################################################################################################################
		//#
		//#		Events
		//#

        private void cbxConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshConnections();
			// Clearing Connection makes the next connection selection always differ from it, so
			// that handler does not return early.
			Connection = string.Empty;

			rbTable.Enabled = rbSql.Enabled = edSql.Enabled = cbxTables.Enabled = false;
        }

		private void cbxConnections_SelectedIndexChanged(object sender, EventArgs e)
		{
			string connection = cbxConnections.Text;
			// Ignores reselecting the current connection so the table list and its selection
			// survive.
			if (connection == Connection)
			{
				return;
			}

			Connection = connection;
			RefreshTables();

			// Called with null arguments purely to recompute enabled states for the new selection.
			RadioButton_CheckedChanged(this, null);
		}

        private void btnNewConn_Click(object sender, EventArgs e)
        {
			try
			{
				ConnectionManager cm = NewConnection(cbxConnectionType.Text);
				if (cm != null)
				{
                    RefreshConnections();
					cbxConnections.SelectedItem = cm.Name;
				}
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
			bool enabled = cbxConnections.SelectedIndex != -1;

            rbTable.Enabled = rbSql.Enabled = enabled;
            cbxTables.Enabled = enabled && rbTable.Checked;
            edSql.Enabled = btnValidate.Enabled = enabled && rbSql.Checked;
        }

		private string selectConn = string.Empty;

        private string GetTableNameFromSqlSelect()
        {
            string tableName = string.Empty;
            string sql = SqlSelect;

            if (string.IsNullOrEmpty(sql) || string.IsNullOrEmpty(Connection)) return tableName;

            if (sql.StartsWith(Consts.TableSelectStart))
            {
                // With "SELECT * FROM dbo.T", the substring starts at index 13, the trailing
                // space, giving " dbo.T", which Trim turns into "dbo.T".
                return sql.Substring(Consts.TableSelectStart.Length - 1).Trim();
            }

            return tableName;
        }

        private static class Consts
        {
            public const string AdoDotNet = "ADO.NET";
            public const string TableSelectStart = "SELECT * FROM ";
        }
    }
}
