/*
 * Builds the editor form of the flat file destination: a general page and a mappings page. It also
 * wires handlers for the general page's connection events. GenerateFFDestination creates a flat
 * file connection manager after the user picks a file format, with one column per available input
 * column. RemoveExtraConnection deletes a connection manager by ID. Both run inside a transaction
 * opened on the designer root component, and failures are passed to ReportError rather than
 * thrown.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FlatFileDestinationUI : BaseDestinationComponentUI
	{
		public FlatFileDestinationUI()
		{
		}

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				form.SinglePage = false;

				form.Text = Res.FlatFileDestination.Title;
				form.Description = Res.FlatFileDestination.DescriptionUI;

				var generalPage = new FlatFileDestinationGeneralPage();
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				generalPage.AfterRefreshMetadata += DestinationUI_AfterRefreshMetadata;
				generalPage.GenerateFFDestination += (s, e) =>
				{
					ClearError();

					try
					{
						// A failure leaves e.ConnectionManager unassigned and is reported here
						// instead of reaching the page.
						e.ConnectionManager = GenerateFlatFileDestination();
					}
					catch (Exception ex)
					{
						ReportError(ex);
					}
				};
				generalPage.RemoveExtraConnection += GeneralPage_RemoveExtraConnection;
				form.AddPage(Res.FlatFileDestination.GeneralTab, generalPage);

				var inputColumnsPage = AddDestinationMappingsPageToForm(form, "{77D257FE-8D61-411A-A30A-CA488D792024}");
				inputColumnsPage.AllowNotAttachedInput = true;

				base.AddPagesToForm(form);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void GeneralPage_RemoveExtraConnection(object sender, RemoveExtraConnectionEventArgs args)
		{
			ClearError();

			try
			{
				RemoveConnection(args.ConnectionManagerID);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private ConnectionManager GenerateFlatFileDestination()
		{
			var dh = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

			// Adding the connection and registering it in the designer container are grouped in
			// one transaction, committed only after both steps succeed.
			using (var t = Cud.BeginTransaction(dh.RootComponent))
			{
				t.ChangeComponent(dh.RootComponent);
				var connection = Connections.Add(FlatFileDestination.Consts.FileConnection);
				connection.Name = ConnectionManagerUtils.GetConnectionName(Connections, FlatFileDestination.Consts.FileConnectionName);
				// Columns and format are set before the connection is added to the designer
				// container.
				InitializeConnection(connection);
				// The connection's ID is used as its site name in the container.
				dh.Container.Add(connection, connection.ID);
				t.Commit();

				return connection;
			}
		}

		private void InitializeConnection(ConnectionManager connection)
		{
			// The input column list is reloaded first so the new columns match the current
			// upstream columns.
			LoadAvailableInputColumns();
			var availableInputColumns = GetAvailableInputColumns();

			// Clean it
			FlatFileConnectionManagerUtils.RemoveColumnsFromConnection(connection);
			var conColumns = FlatFileConnectionManagerUtils.GetColumns(connection);
			var formatInfo = GetFormatInfo();

			// Header settings are fixed: no header or data rows skipped, no column names in the
			// first row, non-Unicode and no text qualifier; only the format comes from the user's
			// choice.
			FlatFileConnectionManagerUtils.SetHeaderRowDelimiter(connection, "{CR}{LF}");
			FlatFileConnectionManagerUtils.SetHeaderRowsToSkip(connection, 0);
			FlatFileConnectionManagerUtils.SetFormat(connection, formatInfo.Format);
			FlatFileConnectionManagerUtils.SetDataRowsToSkip(connection, 0);
			FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(connection, false);
			FlatFileConnectionManagerUtils.SetUnicode(connection, false);
			FlatFileConnectionManagerUtils.SetTextQualifier(connection, ControlsSR.NoneQualifier);

			ProcessInput(connection, conColumns, availableInputColumns, formatInfo.DelimiterColumnNeeded);
		}

		private static FlatFileConnectionManagerUtils.FormatInfo GetFormatInfo()
		{
			FlatFileConnectionManagerUtils.FormatInfo formatInfo;
			formatInfo.Format = ControlsSR.FormatDelimited;
			formatInfo.DelimiterColumnNeeded = false;

			// The format selector dialog is looked up by name in the assembly that holds DtsForm
			// and created through reflection; its DefaultFileFormat property is read after it
			// closes.
			var formType = typeof(DtsForm).Assembly.GetType("Microsoft.DataTransformationServices.Controls.FormatSelectorForm");

			var prFormat = formType.GetProperty("DefaultFileFormat");

			var form = Activator.CreateInstance(formType) as Form;
			using (form)
			{
				form.ShowDialog();

				// The dialog result is not checked, and any value outside 0 to 3 keeps the
				// Delimited default set above.
				var format = (int)prFormat.GetValue(form);

				if (format == 0)    // Delimited
				{
					formatInfo.Format = ControlsSR.FormatDelimited;
				}
				else if (format == 1)    // FixedWidth
				{
					formatInfo.Format = ControlsSR.FormatFixedWidth;
				}
				else if (format == 2)    // RaggedRight
				{
					formatInfo.Format = ControlsSR.FormatRaggedRight;
				}
				else if (format == 3)    // RaggedRightWithColumnLevelDelimiters
				{
					// Ragged right with column delimiters is stored as plain ragged right plus a
					// flag that makes ProcessInput append a separate row delimiter column.
					formatInfo.Format = ControlsSR.FormatRaggedRight;
					formatInfo.DelimiterColumnNeeded = true;
				}
			}

			return formatInfo;
		}

		private static void ProcessInput(ConnectionManager connection, IDTSConnectionManagerFlatFileColumns100 conColumns, DataFlowObject[] availableInputColumns, bool delimiterColumnNeeded)
		{
			// When either list is null nothing is added, leaving the connection with no columns
			// after the earlier cleanup.
			if (conColumns == null || availableInputColumns == null)
				return;

			for (var i = 0; i < availableInputColumns.Length; i++)
			{
				// Entries whose Tag is not a virtual input column are skipped.
				if (availableInputColumns[i].Tag is IDTSVirtualInputColumn100 column)
				{
					// Example with three input columns and no delimiter column: indexes 0 and 1
					// get valueComma, and index 2 gets {CR}{LF} and the last-column flag. With the
					// delimiter column needed, all three get valueComma and the extra column added
					// below ends the row.
					var isLastColumnAndNoCDL = !delimiterColumnNeeded && i == availableInputColumns.Length - 1;

					var columnDelimiter = FlatFileConnectionManagerUtils.valueComma;

					if (isLastColumnAndNoCDL)
						columnDelimiter = "{CR}{LF}";

					FlatFileConnectionManagerUtils.AddColumnToConnection(connection, availableInputColumns[i].Name, column.DataType, column.Length, column.Precision, column.Scale, columnDelimiter, isLastColumnAndNoCDL);
				}
			}

			if (delimiterColumnNeeded)
			{
				// add the column delimiter column
				FlatFileConnectionManagerUtils.AddColumnToConnection(connection, FlatFileDestination.Consts.RowDelimiterColumnName, DataType.DT_WSTR, 0, 0, 0, "{CR}{LF}", true);
			}
		}

		private void RemoveConnection(string cmID)
		{
			// With no connections there is nothing to look up, so it returns before opening a
			// transaction.
			if (Connections.Count <= 0)
				return;

			var designer = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

			using (var t = Cud.BeginTransaction(designer.RootComponent))
			{
				t.ChangeComponent(designer.RootComponent);
				designer.Container.Remove(Connections[cmID]);
				t.Commit();
			}
		}

		private void DestinationUI_AfterRefreshMetadata(object sender, EventArgs e)
		{
			// A metadata refresh can change the upstream columns, so the cached input column list
			// is reloaded.
			LoadAvailableInputColumns();
		}
	}
}
