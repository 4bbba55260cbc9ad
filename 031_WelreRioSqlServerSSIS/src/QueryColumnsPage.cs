/*
 * Runs a column-mapping page for an SSIS data flow component editor, with three views kept in
 * step: a checkbox column in the available-columns table, the main grid of output columns and the
 * connector lines on the mapping surface. The constructor and DoInitializePage use reflection on
 * private fields two levels up the base class chain. They swap in a renameable output-name column,
 * then fetch the base columns and insert a checkbox column. LoadData fills the tables, connector
 * lines and output rows from the component. After that, checkbox clicks create or delete output
 * columns and changes to a row's cached column re-create that row's output column under a unique
 * alias.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.Grid;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using IServiceProvider = System.IServiceProvider;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class QueryColumnsPage : DataFlowDestinationMappingPage
	{
		/// <summary>
		/// Taken from the base field "colExternalColumnName" in DoInitializePage; LoadData fills
		/// its cells in InternalTable.
		/// </summary>
		DataFlowColumnNameGridColumn colLkpAvailableInputColumnName = null;
		/// <summary>
		/// Taken from the base field "colInternalColumnName"; holds the ExternalTable rows that the
		/// checkboxes refer to.
		/// </summary>
		DataFlowColumnNameGridColumn	colLkpAvailableLookupColumnName = null;
		/// <summary>
		/// The main grid cell naming the column each output row comes from; FindInternalRow and
		/// CheckColumnSelected search these cells by name or text.
		/// </summary>
		DataFlowInputColumnGridColumn colLkpAvailableInputColumnLineageID = null;
		/// <summary>
		/// The replacement installed by the constructor, read back and cast in DoInitializePage.
		/// </summary>
		OutputGridColumn				   				 colLkpDestinationColumnName = null;
		SelectionCheckboxGridColumn										colCheck = null;
		/// <summary>
		/// Maps column Name to DataFlowObject for the second external set, rebuilt on every
		/// LoadData; CheckCellChanged reads the column to map from here.
		/// </summary>
		private Hashtable				lookupInputs = null;

		private sealed class OutputGridColumn : DataFlowColumnNameGridColumn
		{
			/// <summary>
			/// Raised only when an edit commits text that differs from the cell's current column
			/// name.
			/// </summary>
			public event NameChangedEventHandler NameChanged;

			public OutputGridColumn(string headerText, int columnWidth) : base(headerText, columnWidth)
			{
			}

			/// <summary>
			/// Returns the index of the next cell containing the specified string.
			/// </summary>
			/// <param name="startCellIndex">The index of the cell where the searching should be started.</param>
			/// <param name="value">The string value of the cell we are looking for.</param>
			/// <returns>Index of the cell containing the given value. -1 will be retuned if the cell was not found.</returns>
			public override int FindCellContainingString(int startCellIndex, string value)
			{
				// Searches only this column of the host grid, starting at startCellIndex.
				return this.HostGrid.FindCellContainingString(this.ColumnIndex, startCellIndex, value);
			}
 
			/// <summary>
			/// Returns an instance of the object that serves as the default value of the cell in a grid column.
			/// </summary>
			/// <returns>Default value of the column cell.</returns>
			public override GridCell GetDefaultCell()
			{
				return new GridCell(GridColumnType.Text, string.Empty);
			}

			/// <summary>
			/// Builds a name not yet in this column, e.g. if "Amount" is found it tries "Amount1",
			/// then "Amount2" while those are found; each retry resumes searching at the row of the
			/// previous hit.
			/// </summary>
			public string GetAliasValue(DataFlowObject newColumn)
			{
				string prefAlias = newColumn.ToString();
				int result       = FindCellContainingString(0, prefAlias);
				int i = 1;
				while (result > -1)
				{
					prefAlias = string.Format("{0}{1}", newColumn, i);
					result    = FindCellContainingString(result, prefAlias);
					i++;
				}
				return prefAlias;
			}

			protected override void HookupHostEvents()
			{
				base.HookupHostEvents ();

				// Both handlers get events for every column of the host grid, so each one filters
				// on its own ColumnIndex.
				this.HostGrid.FillControlWithData += new FillControlWithDataEventHandler(this.ColLkpDestinationColumnName_FillControlWithData);
				this.HostGrid.SetCellDataFromControl += new SetCellDataFromControlEventHandler(this.ColLkpDestinationColumnName_SetCellDataFromControl);
			}

			private void ColLkpDestinationColumnName_FillControlWithData(object sender, FillControlWithDataEventArgs e)
			{
				// Acts only for this column and only when the row and column indexes are within
				// the grid.
				if(e.ColumnIndex == this.ColumnIndex && 
					e.RowIndex < this.HostGrid.RowsNumber		&& 
					e.ColumnIndex < this.HostGrid.ColumnsNumber)
				{
					string cellValue = this.HostGrid.GetCellString(e.RowIndex, this.ColumnIndex);
					// Seeds the editor with the cell's current text and selects it, so an
					// untouched edit commits the same name.
					e.Control.AddDataAsString(cellValue);
					e.Control.SetCurSelectionAsString(cellValue);
				}
			}

			private void ColLkpDestinationColumnName_SetCellDataFromControl(object sender, SetCellDataFromControlEventArgs e)
			{
				// Nothing is built when no one has subscribed to NameChanged.
				if(e.ColumnIndex == this.ColumnIndex && this.NameChanged != null)
				{
					NameChangedEventArgs arg = new NameChangedEventArgs();			
					arg.RowIndex             = e.RowIndex;
					// The row's DataFlowObject is passed along so the handler knows which output
					// column to rename.
					arg.DataFlowColumn       = this.HostGrid.GetCellData(e.RowIndex, this.ColumnIndex);
					arg.NewName              = e.Control.GetCurSelectionAsString();
					if(arg.NewName != arg.DataFlowColumn.ToString())
						NameChanged(this, arg);
				}
			}
		}

		public QueryColumnsPage() {
			this.ExternalTableTitle = WelreRio.SqlServer.SSIS.Res.Query.AvailableQueryTitle;
			this.InternalColumnTitle = WelreRio.SqlServer.SSIS.Res.Query.LookupTitle;
			this.ExternalColumnTitle = WelreRio.SqlServer.SSIS.Res.Query.OutputTitle;
			// Reads the base page's name column only to copy its width.
			DataFlowColumnNameGridColumn oldColumn = (DataFlowColumnNameGridColumn) GetType().BaseType.BaseType.InvokeMember(
				"colDestinationColumnName",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				(Binder) null,
				this,
				new Object[] {});
			// DoInitializePage casts this field to OutputGridColumn, so the swap must happen here
			// before initialization or that cast would throw.
			OutputGridColumn newColumn = new QueryColumnsPage.OutputGridColumn(WelreRio.SqlServer.SSIS.Res.Query.OutputTitle, oldColumn.ColumnWidth);
			newColumn.NameChanged += new NameChangedEventHandler(OnDestinationColumnNameChanged);
			GetType().BaseType.BaseType.InvokeMember(
				"colDestinationColumnName",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
				(Binder) null,
				this,
				new Object[] {newColumn});
		}

		protected override void DoInitializePage()
		{
			base.DoInitializePage();

			// The main grid keeps a blank last row; CheckCellChanged fills that row and then
			// appends a new blank one.
			this.MainGrid.LastRowBlank = true;

			Type editorBaseType = GetType().BaseType.BaseType;
			
			this.colLkpAvailableInputColumnName = (DataFlowColumnNameGridColumn)editorBaseType.InvokeMember(
				"colExternalColumnName",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				(Binder) null,
				this,
				new Object[] {});
			
			this.colLkpAvailableLookupColumnName = (DataFlowColumnNameGridColumn)editorBaseType.InvokeMember(
				"colInternalColumnName",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				(Binder) null,
				this,
				new Object[] {});
			
			this.colLkpDestinationColumnName = (OutputGridColumn)GetType().BaseType.BaseType.InvokeMember(
				"colDestinationColumnName",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				(Binder) null,
				this,
				new Object[] {});
			
			this.colLkpAvailableInputColumnLineageID = (DataFlowInputColumnGridColumn)editorBaseType.InvokeMember(
				"colInternalColumnInputColumn",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
					(Binder) null,
					this,
					new Object[] {});

			// The cached column allows duplicate names and offers no empty choice; every choice
			// change goes to OnCachedColumnChanged.
			this.colLkpAvailableInputColumnLineageID.ShowEmptyValue = false;
			this.colLkpAvailableInputColumnLineageID.UniqueNames = false;
			this.colLkpAvailableInputColumnLineageID.ControlContentsChanged += new ControlContestChangedEventHandler(OnCachedColumnChanged);

			// Create a bolean column
			GridColumnInfo columnInfoBool = new GridColumnInfo();
			columnInfoBool.WidthType    = GridColumnWidthType.InPixels;
			columnInfoBool.ColumnType   = GridColumnType.Checkbox;
			columnInfoBool.ColumnAlignment   = System.Windows.Forms.HorizontalAlignment.Center;
			columnInfoBool.HeaderAlignment   = System.Windows.Forms.HorizontalAlignment.Center;
			columnInfoBool.IsUserResizable   = false;
			columnInfoBool.ColumnWidth  = 20;
			columnInfoBool.HeaderType   = GridColumnHeaderType.CheckBox;

			// Inserting at index 0 moves every existing column one place right, so the lookup name
			// column's index is reset to 1 and the checkbox column is put at position 0 of the
			// grid's private "columns" list to match.
			this.ExternalTable.GridControl.InsertColumn(0, columnInfoBool);
			
			this.ExternalTable.GridControl.SetHeaderInfo(0, string.Empty, GridCheckBoxState.Unchecked);

			ArrayList cols = (ArrayList)UtilsUI.GetField(ExternalTable.GridControl, "columns");
			this.colLkpAvailableLookupColumnName.ColumnIndex = 1;

			colCheck = new SelectionCheckboxGridColumn(string.Empty, columnInfoBool.ColumnWidth);

			colCheck.HostGrid = this.ExternalTable.GridControl;
			colCheck.ColumnIndex        = 0;
			cols.Insert(0, colCheck);

			// Acts only when at most one row is selected. The "<add column>" placeholder row is
			// forced back to unchecked; otherwise the output columns change, then the header state
			// and validation are refreshed.
			colCheck.CheckBoxStateChanged += new CheckBoxStateChangedEventHandler(delegate(object sender, CheckBoxStateChangedEventArgs e)
				{
					if(this.ExternalTable.GridControl.GetSelectedRowsSorted().Length <= 1)
					{
						if(this.colLkpAvailableLookupColumnName.GetCellData(e.RowIndex).Name == "<add column>")
						{
							this.colCheck.SetCheckBoxState(e.RowIndex, false);
							return;
						}

						this.CheckCellChanged(e.RowIndex, e.IsChecked);
						this.UpdateHeaderCheckbox();
						this.FireValidationChangedEvent();
					}
				});
		}

		/// <summary>
		/// Order matters: both tables, then connector lines, then the lookup inputs that the output
		/// rows resolve against, then the output rows, then default mappings if none were loaded.
		/// </summary>
		protected override void LoadData()
		{
			// Load input table
			DataFlowObject[] lkpAvailableInputRows = LoadInternalColumns(0);
			try 
			{
				this.InternalTable.GridControl.BeginInit();
				this.InternalTable.GridControl.DeleteAllRows();
				this.colLkpAvailableInputColumnName.RebuildLookupHashtable();
				for(int i=0; i<lkpAvailableInputRows.Length; i++)
				{
					this.InternalTable.GridControl.AddDefaultRow();
					// Row i was just added, so FillCellData writes into the new row.
					this.colLkpAvailableInputColumnName.FillCellData(i, lkpAvailableInputRows[i]);
				}
			} 
			finally 
			{
				this.InternalTable.GridControl.EndInit();
			}


			// Load output table
			DataFlowObject[] lkpAvailableOutputRows = LoadExternalColumns(0);
			try 
			{
				this.ExternalTable.GridControl.BeginInit();
				this.ExternalTable.GridControl.DeleteAllRows();
				this.colLkpAvailableLookupColumnName.RebuildLookupHashtable();
				for(int i=0; i<lkpAvailableOutputRows.Length; i++)
				{
					DataFlowObject newRow = lkpAvailableOutputRows[i];
					this.ExternalTable.GridControl.AddDefaultRow();
					this.colLkpAvailableLookupColumnName.FillCellData(i, newRow);
				}
			} 
			finally 
			{
				this.ExternalTable.GridControl.EndInit();
			}


			// Load the mappings
			DataFlowObject[] mappedOutputRows = LoadMappedColumns(0, lkpAvailableOutputRows);
			Type editorBaseType = this.GetType().BaseType.BaseType;
			try
			{
				// The private flag bInternalLoad is set while connectors are added and is reset in
				// finally even if adding throws.
				editorBaseType.InvokeMember(
					"bInternalLoad",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					(Binder) null,
					this,
					new Object[] {true} );

				this.MappingSurface.Connections.Clear();

				for(int i=0; i<mappedOutputRows.Length; i++)
				{
					// Pairs where either side has empty text get no connector.
					if(lkpAvailableOutputRows[i].ToString() != String.Empty && mappedOutputRows[i].ToString() != String.Empty)
					{
						this.MappingSurface.AddConnectorLine(lkpAvailableOutputRows[i], ExternalTable, mappedOutputRows[i], InternalTable);
					}
				}
			}
			finally
			{
				editorBaseType.InvokeMember(
					"bInternalLoad",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					(Binder) null,
					this,
					new Object[] {false} );
			}
			
			// Load Lookup Inputs-left
			DataFlowObject[] lkpAvailableLookupRows = LoadExternalColumns(1);
			this.lookupInputs = new Hashtable();

			Hashtable hashByName = new Hashtable();
			for(int k=0; k<lkpAvailableLookupRows.Length; k++)
			{
				DataFlowObject df = lkpAvailableLookupRows[k];
				this.lookupInputs[df.Name] = df;

				// Keyed by external metadata column ID so output columns can find their source
				// through ExternalMetadataColumnID below.
				IDTSExternalMetadataColumn100 exCol = (IDTSExternalMetadataColumn100)df.Tag;
				hashByName[exCol.ID] = df;
			}

			this.colLkpAvailableInputColumnLineageID.AvailableInputColumns = lkpAvailableLookupRows;

			// Load Output-right
			DataFlowObject[] lkpDestinationColumnNameRows = LoadOutputColumns(0);

			try 
			{
				this.MainGrid.BeginInit();
				this.MainGrid.DeleteAllRows();
				for(int k=0; k<lkpDestinationColumnNameRows.Length; k++)
				{
					DataFlowObject lk = lkpDestinationColumnNameRows[k];
					IDTSOutputColumn100 outCol = (IDTSOutputColumn100)lk.Tag;
					// An output column whose ID is not in hashByName gets a null df.
					DataFlowObject df = (DataFlowObject)hashByName[outCol.ExternalMetadataColumnID];

					this.MainGrid.AddDefaultRow();
					this.colLkpAvailableInputColumnLineageID.FillCellData(k, df);
					this.colLkpDestinationColumnName.FillCellData(k, lk);
					// Each loaded row also checks the matching box in the available-columns table,
					// so the checkboxes reflect the saved outputs. An output whose external column
					// is no longer listed has none.
					if (df != null)
						this.CheckColumnSelected(df);
				}
				// Computed once after all rows are loaded, since CheckColumnSelected sets the
				// boxes row by row.
				this.UpdateHeaderCheckbox();

				// Add empty row at the end				
				this.MainGrid.AddDefaultRow();
			}
			finally 
			{
				this.MainGrid.EndInit();
			}

			// With no saved connectors, GenereateMappings(false) creates default ones.
			if(this.MappingSurface.Connections.Count == 0)
				GenereateMappings(false);

			this.FireValidationChangedEvent();
		}

		private void OnDestinationColumnNameChanged(object sender, NameChangedEventArgs e)
		{
			// Renames the component's output column, then revalidates the page.
			DoChangeOutputColumnName(e.NewName, e.DataFlowColumn);
			this.FireValidationChangedEvent();
		}

		private void ColCheck_CheckBoxStateChanged(object sender, CheckBoxStateChangedEventArgs e)
		{
			// Same steps as the handler attached in DoInitializePage.
			if(this.ExternalTable.GridControl.GetSelectedRowsSorted().Length <= 1)
			{
				if(this.colLkpAvailableLookupColumnName.GetCellData(e.RowIndex).Name == "<add column>")
				{
					this.colCheck.SetCheckBoxState(e.RowIndex, false);
					return;
				}

				this.CheckCellChanged(e.RowIndex, e.IsChecked);
				this.UpdateHeaderCheckbox();
				this.FireValidationChangedEvent();
			}
		}

		/// <summary>
		/// Keeps the main grid in step with one checkbox: unchecking removes outputs, checking adds
		/// one if none exists.
		/// </summary>
		private void CheckCellChanged(int rowIndex, bool bChecked)
		{
			DataFlowObject df = this.colLkpAvailableLookupColumnName.GetCellData(rowIndex);
			int outputCol = FindInternalRow(df.Name);

			if(bChecked == false)
			{
				// Ends any open cell edit before rows are deleted.
				this.MainGrid.StopCellEdit(true);
				// Deletes every row mapped from this column, searching again after each delete
				// because row indexes shift. With two matching rows the loop runs twice, then
				// FindInternalRow returns -1.
				while (outputCol != -1)
				{
					DataFlowObject outCell = this.colLkpDestinationColumnName.GetCellData(outputCol);
					DoDeleteOutputColumn(0, outCell);
					this.MainGrid.DeleteRow(outputCol);
					outputCol = FindInternalRow(df.Name);
				}
			}
			else
			{
				// A checked column that already has an output row gets no second one.
				if(outputCol == -1)
				{
					// Add new column
					DataFlowObject col = (DataFlowObject)this.lookupInputs[df.Name];

					// Create output column
					DataFlowObject newCol = DoCreateAndMapOutputColumn(0, col.Name, col);

					// Add new row in the lookup columns table
					int rowNumber = this.MainGrid.RowsNumber - 1; // -1 -> we have an empty last row
					// Example: 3 mapped rows plus the blank give RowsNumber 4, so row 3 is filled
					// and AddDefaultRow appends a new blank row 4.
					this.colLkpAvailableInputColumnLineageID.FillCellData(rowNumber, col);
					this.colLkpDestinationColumnName.FillCellData(rowNumber, newCol);
					
					this.MainGrid.AddDefaultRow();
				}
			}
		}

		private int FindInternalRow(string value)
		{
			// Linear scan returning the first row whose cached cell Name equals value, or -1.
			int result = -1;
			DlgGridControl grid = this.colLkpAvailableInputColumnLineageID.HostGrid;
			for (int i=0; i<grid.RowsNumber; i++) 
			{
				if(this.colLkpAvailableInputColumnLineageID.GetCellData(i).Name == value)
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Derives the header checkbox from the row checkboxes in the available-columns table.
		/// </summary>
		private void UpdateHeaderCheckbox()
		{
			int checkedCount = 0;
			int uncheckedCount = 0;
			
			GridCheckBoxState newCheckState = GridCheckBoxState.None;
			
			DataFlowComponentGrid grid = this.ExternalTable.GridControl;
			int rowsCount = grid.RowsNumber;
			for(int i=0; i<rowsCount; i++)
			{
				// Rows in states other than Checked or Unchecked count toward neither total.
				GridCheckBoxState checkState = grid.GetCheckBoxState(i, this.colCheck.ColumnIndex);
				
				if(checkState == GridCheckBoxState.Checked)
				{
					checkedCount++;
					continue;
				}
				if(checkState == GridCheckBoxState.Unchecked)
				{
					uncheckedCount++;
					continue;
				}
			}

			// Example with 5 rows: 4 checked gives Checked, 5 unchecked gives Unchecked, any other
			// mix gives Indeterminate.
			if(checkedCount == rowsCount - 1)
				newCheckState = GridCheckBoxState.Checked;
			else if(uncheckedCount == rowsCount)
				newCheckState = GridCheckBoxState.Unchecked;
			else
				newCheckState = GridCheckBoxState.Indeterminate;

			grid.SetHeaderInfo(0, string.Empty, newCheckState);
			grid.UpdateGrid(false);			
		}

		/// <summary>
		/// Replaces the output column of the edited row with one mapped from the newly chosen
		/// column.
		/// </summary>
		void OnCachedColumnChanged(object sender, ControlContentsChangedEventArgs e)
		{
			DataFlowObject outCol = this.colLkpDestinationColumnName.GetCellData(e.RowIndex);
		
			// A null Tag means the row is the blank last row with no output column yet, so a new
			// blank row is appended; otherwise the row's current output column is deleted.
			if(outCol.Tag == null)
				this.MainGrid.AddDefaultRow();
			else
				DoDeleteOutputColumn(0, outCol);

			// The new output gets a name not already in the output column, starting from the
			// chosen column's text.
			string newName = this.colLkpDestinationColumnName.GetAliasValue(e.NewColumn);
			DataFlowObject dfo = DoCreateAndMapOutputColumn(0, newName, e.NewColumn);

			this.colLkpDestinationColumnName.FillCellData(e.RowIndex, dfo);
			this.colLkpAvailableInputColumnLineageID.FillCellData(e.RowIndex, e.NewColumn);

			// Both the old and new columns' checkboxes are recomputed, since the old one may no
			// longer be used by any row.
			CheckColumnSelected(e.OldColumn);
			CheckColumnSelected(e.NewColumn);
			this.UpdateHeaderCheckbox();

			// Setting CancelAction false lets the grid keep the new choice.
			e.CancelAction = false;
			this.FireValidationChangedEvent();
		}

		/// <summary>
		/// Sets a column's checkbox to whether any main grid row still names it; columns not listed
		/// in the available table are ignored.
		/// </summary>
		private void CheckColumnSelected(DataFlowObject df)
		{
			int rowIndex = this.colLkpAvailableLookupColumnName.FindCellContainingString(0, df.ToString());

			if(rowIndex != -1)
			{
				if(this.colLkpAvailableInputColumnLineageID.FindCellContainingString(0, df.ToString()) == -1)
				{
					this.colCheck.SetCheckBoxState(rowIndex, false);
				}
				else
				{
					this.colCheck.SetCheckBoxState(rowIndex, true);
				}
			}
		}
	}
}
