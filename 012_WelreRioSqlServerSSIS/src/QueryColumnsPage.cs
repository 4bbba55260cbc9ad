/*
 * Runs a data-flow component editor page where the user picks columns from available queries and
 * each picked column becomes an output column with an editable name. At construction, and again in
 * DoInitializePage, it reaches into private fields of its grandparent page class by reflection: it
 * swaps in a renamable output column, adds a leading checkbox column to the query grid, and reuses
 * the base name and lookup columns. LoadData fills the input grid, the query grid, the connector
 * lines and the main grid. Checking a query row, editing a lookup cell or renaming an output cell
 * then creates, deletes or renames output columns through the base Do* methods, keeps checkboxes
 * and the header checkbox in step with the main grid, and fires a validation change.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Management.UI.Grid;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Page state lives mostly in the grandparent's private grid columns, which the fields below
	/// alias once DoInitializePage has run.
	/// </summary>
	internal class QueryColumnsPage : DataFlowDestinationMappingPage 
	{
		#region Variables declaration 
		
		private DataFlowColumnNameGridColumn m_inputNameColumn;
		private DataFlowColumnNameGridColumn m_queryNameColumn;
		private DataFlowInputColumnGridColumn m_lookupColumn;
		private OutputGridColumn m_outColumn;
		private SelectionCheckboxGridColumn m_checkColumn;
		/// <summary>
		/// Maps each external column name to its DataFlowObject, as loaded by
		/// LoadExternalColumns(1); checking a query row looks the column up here by name.
		/// </summary>
		private Hashtable m_outExtColumns;

		#endregion

		#region Constructor

		public QueryColumnsPage()
		{
			ExternalTableTitle = Res.Query.AvailableQueryTitle;
            InternalColumnTitle = Res.Query.LookupTitle;
            ExternalColumnTitle = Res.Query.OutputTitle;

			// fix external column grid
			DataFlowColumnNameGridColumn columnm = (DataFlowColumnNameGridColumn) GetType().BaseType.BaseType.InvokeMember("externalColumn", BindingFlags.GetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{});
			OutputGridColumn newcolumn = new OutputGridColumn(Res.Query.OutputTitle, columnm.ColumnWidth);
			newcolumn.NameChanged +=new NameChangedEventHandler(outColumn_NameChanged);
			GetType().BaseType.BaseType.InvokeMember("externalColumn", BindingFlags.SetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{newcolumn});
		}
		#endregion

		#region Overrides

		protected override void DoInitializePage()
		{
			base.DoInitializePage();
			// The main grid keeps one trailing blank row; later code fills that row and then
			// appends a new blank one.
			MainGrid.LastRowBlank = true;

			Type basebase = GetType().BaseType.BaseType;

			m_inputNameColumn = (DataFlowColumnNameGridColumn)basebase.InvokeMember("internalNameColumn", BindingFlags.GetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{});
			m_queryNameColumn = (DataFlowColumnNameGridColumn)basebase.InvokeMember("externalNameColumn", BindingFlags.GetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{});
			m_outColumn = (OutputGridColumn) GetType().BaseType.BaseType.InvokeMember("externalColumn", BindingFlags.GetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{});
			m_lookupColumn = (DataFlowInputColumnGridColumn)basebase.InvokeMember("internalColumn", BindingFlags.GetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{});
			m_lookupColumn.ShowEmptyValue = false;
			// UniqueNames is off, so one external column may feed several main grid rows; this is
			// why unchecking loops until no row refers to it.
			m_lookupColumn.UniqueNames = false;
			m_lookupColumn.ControlContentsChanged += new ControlContestChangedEventHandler(m_lookupColumn_ControlContentsChanged);

			GridColumnInfo columnInfo = new GridColumnInfo();
			columnInfo.WidthType = GridColumnWidthType.InPixels;
			columnInfo.ColumnType = GridColumnType.Checkbox;
			columnInfo.ColumnAlignment = HorizontalAlignment.Center;
			columnInfo.HeaderAlignment = HorizontalAlignment.Center;
			columnInfo.IsUserResizable = false;
			columnInfo.ColumnWidth = 20;
			columnInfo.HeaderType = GridColumnHeaderType.CheckBox;

			// The checkbox column goes in at grid index 0, which shifts the query name column to
			// index 1; the behavior list gets a matching insert at 0 so behaviors stay aligned
			// with grid columns.
			ExternalTable.GridControl.InsertColumn(0, columnInfo);
			ExternalTable.GridControl.SetHeaderInfo(0, string.Empty, GridCheckBoxState.Unchecked);

			ArrayList columnBehaviors = (ArrayList) UtilsUI.GetField(ExternalTable.GridControl, "columnBehaviors");

			m_queryNameColumn.ColumnIndex = 1;

			m_checkColumn = new FixSelectionCheckboxGridColumn(string.Empty, columnInfo.ColumnWidth);
			m_checkColumn.HostGrid = ExternalTable.GridControl;
			m_checkColumn.ColumnIndex = 0;
			columnBehaviors.Insert(0, m_checkColumn);

			m_checkColumn.CheckBoxStateChanged += new CheckBoxStateChangedEventHandler(checkColumn_CheckBoxStateChanged);
		}

		/// <summary>
		/// Loads in a fixed order: input columns, query rows, connector lines, the name and ID
		/// lookup tables, then main grid rows. Main grid rows need the lookup tables, and the
		/// checkbox updates need the query rows already in place. Each grid fill is bracketed by
		/// BeginInit and EndInit in a finally block.
		/// </summary>
		protected override void LoadData()
		{
			// load input table
			DataFlowObject[] inputTableColumns = LoadInternalColumns(0);
			try
			{
				InternalTable.GridControl.BeginInit();
				InternalTable.GridControl.DeleteAllRows();

				m_inputNameColumn.RebuildLookupHashtable();
				for(int i = 0; i < inputTableColumns.Length; i++)
				{
                    InternalTable.GridControl.AddDefaultRow();
					m_inputNameColumn.FillCellData(i, inputTableColumns[i]);
				}
			}
			finally
			{
				InternalTable.GridControl.EndInit();
			}

			// load external table
			DataFlowObject[] queries = LoadExternalColumns(0);
			try
			{
				ExternalTable.GridControl.BeginInit();
				ExternalTable.GridControl.DeleteAllRows();

				m_queryNameColumn.RebuildLookupHashtable();
				for(int i = 0; i < queries.Length; i++)
				{
					DataFlowObject query = queries[i];
                    ExternalTable.GridControl.AddDefaultRow();
                    m_queryNameColumn.FillCellData(i, query);
				}
			}
			finally
			{
				ExternalTable.GridControl.EndInit();
			}

			// create internal-external mappings
			DataFlowObject[] destinationTableColumns = LoadMappedColumns(0, queries);
			Type basebase = GetType().BaseType.BaseType;
			try
			{
				// The grandparent's private loadingMappings flag stays raised while connector
				// lines are rebuilt; the finally block lowers it even if adding a line throws.
				basebase.InvokeMember("loadingMappings", BindingFlags.SetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{true});
				MappingSurface.Connections.Clear();
				// queries is read with the same index as destinationTableColumns, so the two
				// arrays are treated as parallel. Pairs where either side prints as an empty
				// string get no connector line.
				for (int count = 0; count < destinationTableColumns.Length; count++)
				{
                    if ((queries[count].ToString() != string.Empty) && (destinationTableColumns[count].ToString() != string.Empty))
						MappingSurface.AddConnectorLine(queries[count], ExternalTable, destinationTableColumns[count], InternalTable);
				}
			}
			finally
			{
				basebase.InvokeMember("loadingMappings", BindingFlags.SetField|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{false});
			}

			// select selected external columns
			DataFlowObject[] allExternalColumns = LoadExternalColumns(1);

			m_outExtColumns = new Hashtable();
			// Output columns store only the ID of their external metadata column, so this second
			// table, keyed by that ID, maps an output column back to its external column.
			Hashtable byColumnIds = new Hashtable();
			for(int i = 0; i < allExternalColumns.Length; i++)
			{
				DataFlowObject query = allExternalColumns[i];
				m_outExtColumns[query.Name] = query;
				
				IDTSExternalMetadataColumn90 extColumn = (IDTSExternalMetadataColumn90) query.Tag;
				byColumnIds[extColumn.ID] = query;
			}
			m_lookupColumn.AvailableInputColumns = allExternalColumns;

			DataFlowObject[] outColumns = LoadOutputColumns(0);
			try
			{
				MainGrid.BeginInit();
				MainGrid.DeleteAllRows();

				for(int i = 0; i < outColumns.Length; i++)
				{
					DataFlowObject outputColumn = outColumns[i];
					IDTSOutputColumn90 outputSysColumn = (IDTSOutputColumn90) outputColumn.Tag;
					// An output column whose external metadata ID is not in byColumnIds gives null
					// here; the checkbox update below is skipped for it.
					DataFlowObject extInputColumn = (DataFlowObject) byColumnIds[outputSysColumn.ExternalMetadataColumnID];
					MainGrid.AddDefaultRow();
					m_lookupColumn.FillCellData(i, extInputColumn);
					m_outColumn.FillCellData(i, outputColumn);

					if (extInputColumn != null)
						_UpdateCheckboxState(extInputColumn);
				}
				// The header checkbox is recomputed once after all rows are loaded rather than
				// after each row.
				_UpdateHeaderCheckBoxState();

				// Adds the trailing blank row that LastRowBlank expects.
				MainGrid.AddDefaultRow();
			}
			finally
			{
				MainGrid.EndInit();
			}

			// If no mappings were restored, GenereateMappings(false) is called to build them.
			if (MappingSurface.Connections.Count == 0)
				GenereateMappings(false);

			FireValidationChangedEvent();
		}

		#endregion

		#region Out Column Logic

		/// <summary>
		/// Raised by OutputGridColumn only when the edited text differs from the current name; the
		/// base method applies the rename.
		/// </summary>
		private void outColumn_NameChanged(object sender, NameChangedEventArgs args)
		{
			DoChangeOutputColumnName(args.NewName, args.DataFlowColumn);
			FireValidationChangedEvent();
		}

		#endregion

		#region Check Column Logic

		/// <summary>
		/// Only single-row changes are handled here; when more than one query-grid row is selected,
		/// the change is not passed on to the main grid. The row named "&lt;SQL Command&gt;" is
		/// forced back to unchecked and never creates an output column.
		/// </summary>
		private void checkColumn_CheckBoxStateChanged(object sender, CheckBoxStateChangedEventArgs args)
		{
			DataFlowComponentGrid grid = (ExternalTable.GridControl);
			int[] selectedRows = grid.GetSelectedRowsSorted();

			// intercept query check
			if (selectedRows.Length <= 1)
			{
				DataFlowObject query = m_queryNameColumn.GetCellData(args.RowIndex);
				if (query.Name == "<SQL Command>")
				{
					m_checkColumn.SetCheckBoxState(args.RowIndex, false);
					return;
				}

				_UpdateMainGridRowAfterCheck(args.RowIndex, args.IsChecked);
				_UpdateHeaderCheckBoxState();
				FireValidationChangedEvent();
			}
		}

		/// <summary>
		/// Functions that add/remove rows in main grid, based on external column state.
		/// </summary>
		private void _UpdateMainGridRowAfterCheck(int rowIndex, bool state)
		{
			DataFlowObject extCol = m_queryNameColumn.GetCellData(rowIndex);
			int mainGridRow = _FindLookupRow(extCol.Name);

			if (state == false)
			{
				// unchecking column. remove main grid row too.
				MainGrid.StopCellEdit(true);
				// _FindLookupRow returns the first match, so the search is repeated after each
				// delete until it gives -1; deleting rows shifts the indexes, so a saved list of
				// rows would not work.
				while(mainGridRow != -1)
				{
					DataFlowObject existingOutputColumn = m_outColumn.GetCellData(mainGridRow);
					DoDeleteOutputColumn(0, existingOutputColumn);
					MainGrid.DeleteRow(mainGridRow);

					mainGridRow = _FindLookupRow(extCol.Name);
				}
			}
			else
			{
				// checking column. add main grid row.
				if (mainGridRow == -1)
				{
					DataFlowObject referenceExtCol = (DataFlowObject) m_outExtColumns[extCol.Name];
					DataFlowObject outputCol = DoCreateAndMapOutputColumn(0, referenceExtCol.Name, referenceExtCol);

					// RowsNumber - 1 is the trailing blank row. It receives the new column, and
					// then a fresh blank row is appended. For example, with 3 rows, row 2 is
					// filled and a fourth, blank row is added.
					int insertRow = MainGrid.RowsNumber - 1;
					m_lookupColumn.FillCellData(insertRow, referenceExtCol);
					m_outColumn.FillCellData(insertRow, outputCol);
					MainGrid.AddDefaultRow();
				}
			}
		}

		/// <summary>
		/// Linear scan of the lookup column by DataFlowObject.Name; returns the first matching row
		/// index, or -1.
		/// </summary>
		private int _FindLookupRow(string search)
		{
			int retValue = -1;
			DataFlowComponentGrid grid = m_lookupColumn.HostGrid;
			for(int i = 0; i < grid.RowsNumber; i++)
			{
				DataFlowObject data = m_lookupColumn.GetCellData(i);
				if (data.Name == search)
				{
					retValue = i;
					break;
				}
			}
			return retValue;
		}

		/// <summary>
		/// Counts checked and unchecked rows in the query grid and sets the header checkbox at
		/// index 0 to Checked, Unchecked or Indeterminate, then redraws the grid.
		/// </summary>
		private void _UpdateHeaderCheckBoxState()
		{
			int uncheckedRows = 0, checkedRows = 0;

			GridCheckBoxState state = GridCheckBoxState.None;
			DataFlowComponentGrid grid = ExternalTable.GridControl;
			int rowsNumber = grid.RowsNumber;
			for(int i = 0; i < rowsNumber; i++)
			{
				GridCheckBoxState checkState = grid.GetCheckBoxState(i, m_checkColumn.ColumnIndex);
				if (checkState == GridCheckBoxState.Checked)
					checkedRows++;
				else if (checkState == GridCheckBoxState.Unchecked)
					uncheckedRows ++;
			}

			if (checkedRows == rowsNumber-1)
				state = GridCheckBoxState.Checked;
			else if (uncheckedRows == rowsNumber)
				state = GridCheckBoxState.Unchecked;
			else
				state = GridCheckBoxState.Indeterminate;

			grid.SetHeaderInfo(0, string.Empty, state);
			grid.UpdateGrid(false);
		}

		#endregion

		#region Lookup Column Logic

		/// <summary>
		/// Fires when a lookup cell changes. An output cell with a null Tag means the blank row is
		/// being filled, so a new blank row is appended. Otherwise the row's old output column is
		/// deleted before the replacement is created. Both the old and new external columns then
		/// get their checkboxes recomputed, because either may have gained or lost its last
		/// reference.
		/// </summary>
		private void m_lookupColumn_ControlContentsChanged(object sender, ControlContentsChangedEventArgs args)
		{
			// add a new row if the output cell is still empty
			DataFlowObject existingOutputColumn = m_outColumn.GetCellData(args.RowIndex);
			if (existingOutputColumn.Tag == null)
				MainGrid.AddDefaultRow();
			else
				DoDeleteOutputColumn(0, existingOutputColumn);
			
			// GetAliasValue picks a name not already in the output column, so that the new output
			// column does not reuse an existing name.
			string aliasColumn = m_outColumn.GetAliasValue(args.NewColumn);
			DataFlowObject outputCol = DoCreateAndMapOutputColumn(0, aliasColumn, args.NewColumn);

			m_outColumn.FillCellData(args.RowIndex, outputCol);
			m_lookupColumn.FillCellData(args.RowIndex, args.NewColumn);

            _UpdateCheckboxState(args.OldColumn);
            _UpdateCheckboxState(args.NewColumn);
            _UpdateHeaderCheckBoxState();
			args.CancelAction = false;
			FireValidationChangedEvent();
		}
        
        /// <summary>
        /// Sets a query row's checkbox from whether its column still appears anywhere in the lookup
        /// column; a column not shown in the query grid is ignored.
        /// </summary>
        private void _UpdateCheckboxState(DataFlowObject extColumn)
        {
            int row = m_queryNameColumn.FindCellContainingString(0, extColumn.ToString());
            if (row != -1)
            {
                int lookupIndex = m_lookupColumn.FindCellContainingString(0, extColumn.ToString());
                
                // uncheck row if not in lookup column.
                if (lookupIndex == -1)
                {
                    ((QueryColumnsPage.FixSelectionCheckboxGridColumn)m_checkColumn).SetCheckBoxState(row, false);
                    return;
                }

                ((QueryColumnsPage.FixSelectionCheckboxGridColumn)m_checkColumn).SetCheckBoxState(row, true);
            }
        }
		#endregion

		#region External Out Column Class

		/// <summary>
		/// Output-name column that edits through a combo box and reports text edits as NameChanged
		/// events instead of writing the cell directly.
		/// </summary>
		class OutputGridColumn : DataFlowColumnNameGridColumn
		{
			public event NameChangedEventHandler NameChanged;

			public OutputGridColumn(string title, int columnWidth) : base(title, columnWidth)
			{ }

			public override int FindCellContainingString(int startRowIndex, string strToMatch)
			{ return HostGrid.FindCellContainingString(ColumnIndex, startRowIndex, strToMatch); }

			public override GridCell GetDefaultCell()
			{ return new GridCell(CellType.ComboBox, string.Empty); }

			/// <summary>
			/// Appends " (n)" until the text is not found, each search starting from the row of the
			/// last hit. For example, if "Col" and "Col (1)" exist, the tries are "Col", "Col (1)",
			/// "Col (2)", and "Col (2)" is returned.
			/// </summary>
			public string GetAliasValue(DataFlowObject columnData)
			{
				string strBase = columnData.ToString();
				int row = FindCellContainingString(0, strBase);
				int count = 1;

				while(row != -1)
				{
					strBase = string.Format("{0} ({1})", columnData, count);
					row = FindCellContainingString(row, strBase);
					count ++;
				}

				return strBase;
			}

			#region IDataFlowGridColumn Members

			protected override void HookupHostEvents()
			{
				base.HookupHostEvents();
				HostGrid.FillControlWithData += new FillControlWithDataEventHandler(HostGrid_FillControlWithData);
				HostGrid.SetCellDataFromControl += new SetCellDataFromControlEventHandler(HostGrid_SetCellDataFromControl);
			}

			/// <summary>
			/// Puts the cell's current text into the editing combo box as its only entry and its
			/// selection, so editing starts from the existing name.
			/// </summary>
			private void HostGrid_FillControlWithData(object sender, FillControlWithDataEventArgs e)
			{
				if ((e.ColumnIndex == ColumnIndex) && 
					(e.RowIndex < HostGrid.RowsNumber) && 
					(e.ColumnIndex < (HostGrid.ColumnsNumber)))
				{
					string value = HostGrid.GetCellString(e.RowIndex, ColumnIndex);
					e.Control.AddDataAsString(value);
					e.Control.SetCurSelectionAsString(value);
				}
			}

			/// <summary>
			/// Builds the event from the cell's DataFlowObject and the combo box text. Nothing is
			/// raised when the text is unchanged or when no handler is attached.
			/// </summary>
			private void HostGrid_SetCellDataFromControl(object sender, SetCellDataFromControlEventArgs e)
			{
				if (e.ColumnIndex == ColumnIndex)
				{
					NameChangedEventHandler eventHandler = this.NameChanged;
					if (eventHandler != null)
					{
						NameChangedEventArgs eventArgs = new NameChangedEventArgs();
						eventArgs.RowIndex = e.RowIndex;
						eventArgs.DataFlowColumn = HostGrid.GetCellData(e.RowIndex, ColumnIndex);
						eventArgs.NewName = e.Control.GetCurSelectionAsString();

						if (eventArgs.NewName != eventArgs.DataFlowColumn.ToString())
							eventHandler(this, eventArgs);
					}
				}
			}
			#endregion
		}

		#endregion

		#region External Fix Selection Checkbox Column Class

		/// <summary>
		/// Selection checkbox column with custom header-click handling that raises per-row change
		/// events through the base class.
		/// </summary>
		class FixSelectionCheckboxGridColumn : SelectionCheckboxGridColumn
		{
			public FixSelectionCheckboxGridColumn(string title, int columnWidth) : base(title, columnWidth)
			{ }

			/// <summary>
			/// Empty override: sorting the grid does nothing to this column.
			/// </summary>
			public override void BeforeSort(int sortedColumnIndex)
			{ }

			protected override void HookupHostEvents()
			{
				// Binds the base class's HostGrid_MouseButtonClicking by name, since it is not
				// reachable directly, and sends header clicks to this class's own handler.
				// base.HookupHostEvents is not called.
				this.HostGrid.MouseButtonClicking += (Microsoft.SqlServer.Management.UI.Grid.MouseButtonClickingEventHandler)Delegate.CreateDelegate(typeof(Microsoft.SqlServer.Management.UI.Grid.MouseButtonClickingEventHandler), this, "HostGrid_MouseButtonClicking");
				this.HostGrid.HeaderButtonClicked += new Microsoft.SqlServer.Management.UI.Grid.HeaderButtonClickedEventHandler(this.HostGrid_HeaderButtonClicked);
			}

			private void HostGrid_HeaderButtonClicked(object sender, Microsoft.SqlServer.Management.UI.Grid.HeaderButtonClickedEventArgs args)
			{
				if (ColumnIndex == args.ColumnIndex)
					_SetAllCheckBoxes();
			}

			/// <summary>
			/// If the header is anything but Checked, it becomes Checked and every Unchecked row is
			/// flipped on; otherwise it becomes Unchecked and every Checked row is flipped off.
			/// Rows in any other state are left as they are.
			/// </summary>
			private void _SetAllCheckBoxes()
			{
				HostGrid.BeginInit();
				try
				{
					using (WaitCursor waitCursor = new WaitCursor())
					{
						string headerStr;
						GridCheckBoxState headerCheckBoxState;
						//	Figure out the state of the header checkbox
						HostGrid.GetHeaderInfo(ColumnIndex, out headerStr, out headerCheckBoxState);
						if (headerCheckBoxState != GridCheckBoxState.Checked)
						{
							headerCheckBoxState = GridCheckBoxState.Unchecked;
							HostGrid.SetHeaderInfo(ColumnIndex, ColumnTitle, GridCheckBoxState.Checked);
						}
						else
							HostGrid.SetHeaderInfo(ColumnIndex, ColumnTitle, GridCheckBoxState.Unchecked);

						// Now that we know the headerCheckBoxState, we can update all the rows
						for (int i = 0; i < HostGrid.RowsNumber; i++)
							_FlipCheckBoxState(i, headerCheckBoxState);
					}
				}
				finally
				{
					HostGrid.EndInit();
				}
			}

			/// <summary>
			/// Each flip raises the base change event, which reaches
			/// checkColumn_CheckBoxStateChanged on the page. The main grid is therefore updated row
			/// by row, and the "&lt;SQL Command&gt;" row is reset there.
			/// </summary>
			private void _FlipCheckBoxState(int rowIndex, GridCheckBoxState oldState)
			{
				if (HostGrid.GetCheckBoxState(rowIndex, ColumnIndex) == oldState)
				{
					if (oldState == GridCheckBoxState.Checked)
					{
						HostGrid.SetCheckBoxState(rowIndex, ColumnIndex, GridCheckBoxState.Unchecked);
						_FireCheckBoxStateChangedEvent(rowIndex, false);
					}
					else if (oldState == GridCheckBoxState.Unchecked)
					{
						HostGrid.SetCheckBoxState(rowIndex, ColumnIndex, GridCheckBoxState.Checked);
						_FireCheckBoxStateChangedEvent(rowIndex, true);
					}
				}
			}

            private void _FireCheckBoxStateChangedEvent(int rowIndex, bool isChecked)
            {
                // Calls the base class's non-public FireCheckBoxStateChangedEvent by reflection,
                // so subscribers see the same event as for a mouse click.
                GetType().BaseType.InvokeMember("FireCheckBoxStateChangedEvent", BindingFlags.InvokeMethod|BindingFlags.Instance|BindingFlags.NonPublic, null, this, new object[]{rowIndex, isChecked});
            }
        }
		#endregion
	}
}
