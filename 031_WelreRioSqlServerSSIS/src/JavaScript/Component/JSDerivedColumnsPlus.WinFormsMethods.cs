/*
 * Keeps the editing controls of the derived-column designer in step with _derivedColumns, a script
 * array of column objects whose index matches the grid row. Selecting a row copies that object's
 * input column, type, sizes and expression into the combo boxes, numeric fields and editor.
 * Editing those controls writes back through SetColumnData and then raises _validateColumns. All
 * handlers share the _initializing flag: code that changes controls itself sets it first, so the
 * change handlers return at once instead of writing the shown values back. Add and remove keep the
 * array and the grid rows in the same order.
 */
using WelreRio.SqlServer.SSIS;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JavaScript.Component
{
    partial class JavaScriptDerivedColumnsPlus
    {
        /// <summary>
        /// Resets every field to its first or zero value. The numeric ValueChanged handlers still
        /// fire here, so both callers (remove and RefreshData, through UpdateUI_NoData) set
        /// _initializing first, or the zeros would be written to a column. Index 0 of
        /// _inputColumnName is the AddNew entry that GetVirtualColumnListItems puts first, meaning
        /// no input column.
        /// </summary>
        void UpdateUI_ClearData()
        {
            _inputColumnName.SelectedIndex = 0;
            _data_type.SelectedIndex = 0;
            numLength.Value = 0;
            numPrecision.Value = 0;
            numScale.Value = 0;
            numCodePage.Value = 0;
            _jsEditor.Clean();
        }

        /// <summary>
        /// Used when the grid has no rows: it clears the fields and locks the lower panel and the
        /// editor, so nothing can be written to a row that does not exist.
        /// </summary>
        void UpdateUI_NoData()
        {
            UpdateUI_ClearData();
            UpdateUI_Data(false);
        }

        void UpdateUI_Data(bool enable)
        {
            // Panel2 of splitContainer2 holds the input, type and size controls, so this toggles
            // all of them together with the expression editor.
            splitContainer2.Panel2.Enabled = enable;
            _jsEditor.Enabled = enable;
        }

        /// <summary>
        /// Enables or disables the result column data editing options
        /// depending on whether the current column is an input column.
        /// </summary>
        void UpdateUI_InputColumn()
        {
            // Reads the row under the grid's current cell, using the row index as the array index,
            // so a current cell must exist.
            ObjectInstance column = _derivedColumns[_columns.CurrentCell.RowIndex] as ObjectInstance;
            string inputCol = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnOriginalColumn]) as string;
            DataType dataType = GetDataType(column);

            // The column is output
            if (inputCol == null)
            {
                // For an output column the type can be edited, and each size field is enabled only
                // when ControlUtils reports that the column's stored type uses it.
                _data_type.Enabled = true;
                numLength.Enabled = !ControlUtils.DataTypeLengthIgnored(dataType);
                numPrecision.Enabled = !ControlUtils.PrecisionIgnored(dataType);
                numScale.Enabled = !ControlUtils.ScaleIgnored(dataType);
                numCodePage.Enabled = !ControlUtils.CodePageIgnored(dataType);
            }
            else // The column is input
            {
                // A column linked to an input takes its type and sizes from the upstream column
                // (see SetupDerivedColumn), so none of them can be changed here.
                _data_type.Enabled = false;
                numLength.Enabled = false;
                numPrecision.Enabled = false;
                numScale.Enabled = false;
                numCodePage.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the grid text for a column: a plain name, or "name &lt;-- input" for a column
        /// tied to an input column. For example, name Total with input Amount shows "Total &lt;--
        /// Amount". Such cells are made read-only so the combined text cannot be edited as a name.
        /// ReadOnly is never cleared here, so code that unlinks an input column resets it itself.
        /// </summary>
        static void UpdateColumnCell(ObjectInstance column, DataGridViewCell cell)
        {
            string name = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnName]) as string;
            string inputCol = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnOriginalColumn]) as string;
            if (inputCol != null)
            {
                name = $"{name} <-- {inputCol}";
                cell.ReadOnly = true;
            }

            cell.Value = name;
        }

        /// <summary>
        /// Shows one array entry in all the editing controls. The editor caret moves to the start
        /// only when didinit is false; RefreshData passes true. Every caller sets _initializing
        /// first, so the combo and numeric handlers raised by these assignments do nothing.
        /// </summary>
        void UpdateUI_SelectColumn(int row, bool didinit)
        {
            ObjectInstance column = _derivedColumns[row] as ObjectInstance;

            string inputCol = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnOriginalColumn]) as string;
            // Without an input column, the first list entry (AddNew) is shown; otherwise the entry
            // whose Value equals the stored input name is selected.
            if (inputCol == null)
                _inputColumnName.SelectedIndex = 0;
            else
                _inputColumnName.SelectedValue = inputCol;

            DataType dataType = GetDataType(column);

            string expression = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnExpression]) as string;
            _jsEditor.ColumnDataType = dataType.ToString();
            _jsEditor.Text = expression ?? string.Empty;

            if (!didinit)
                _jsEditor.SetPosition(0, 0);

            // UpdateUI_InputColumn reads the grid's current cell rather than row, so it agrees
            // with row only because every caller passes the current row index.
            UpdateUI_InputColumn();
            SelectColumn(column);
        }

        /// <summary>
        /// Shows the stored type in the type list, then the stored sizes. It is used after the
        /// input column changes as well as when a row is selected.
        /// </summary>
        void SelectColumn(ObjectInstance column)
        {
            DataType dataType = GetDataType(column);

            _data_type.SelectedItem = dataType.ToString();

            UpdateUI_AlterColumn(column);
        }

        /// <summary>
        /// Stored sizes that are missing or not numeric show as 0, which is also what the
        /// ValueChanged handlers turn back into a removed property. Each value must fit the
        /// control's range, 0 to 1000000 as set in the designer, or the assignment throws.
        /// </summary>
        void UpdateUI_AlterColumn(ObjectInstance column)
        {
            int dataLength = GetLength(column);
            numLength.Value = dataLength;

            int dataPrecision = GetPrecision(column);
            numPrecision.Value = dataPrecision;

            int dataScale = GetScale(column);
            numScale.Value = dataScale;

            int dataCodePage = GetCodePage(column);
            numCodePage.Value = dataCodePage;
        }

        /// <summary>
        /// Builds the input-column list. An AddNew entry comes first, so index 0 means no input
        /// column, followed by one entry per virtual input column that is associated with an output
        /// column. Name is the quoted name shown in the list, Value is the bare name stored in the
        /// column object, and Type is the SSIS type name. For example, virtual column Amount gives
        /// Value Amount and Name "Amount". The same list is bound to _inputColumnName and returned
        /// for the editor.
        /// </summary>
        List<JavaScriptEditor.InputItemData> GetVirtualColumnListItems()
        {
            List<JavaScriptEditor.InputItemData> inputs = new List<JavaScriptEditor.InputItemData> {
                new JavaScriptEditor.InputItemData
                {
                    Value = Res.DerivedColumnComponent.AddNew,
                    Name = Res.DerivedColumnComponent.AddNew
                }
            };

            IDTSVirtualInputColumnCollection100 vinCols = _componentInput.GetVirtualInput().VirtualInputColumnCollection;

            for (int i = 0; i < vinCols.Count; i++)
            {
                IDTSVirtualInputColumn100 vin = vinCols[i];

                if (!vin.IsAssociatedWithOutputColumn)
                    continue;

                inputs.Add(new JavaScriptEditor.InputItemData
                {
                    Value = vin.Name,
                    Name = $"\"{vin.Name}\"",
                    Type = vin.DataType.ToString()
                });
            }

            // Rebinding the data source can change the selection and raise SelectedIndexChanged,
            // which is why LoadDerivedColumns calls this with _initializing set.
            _inputColumnName.DataSource = inputs;
            _inputColumnName.DisplayMember = nameof(JavaScriptEditor.InputItemData.Name);
            _inputColumnName.ValueMember = nameof(JavaScriptEditor.InputItemData.Value);

            return inputs;
        }

        private void Columns_SelectionChanged(object sender, System.EventArgs e)
        {
            // Ignored while other code is filling the controls, because that code shows the row
            // itself.
            if (_initializing || _columns.CurrentCell.RowIndex == -1)
                return;

            // Showing the row's values must not run the type and field handlers, which would
            // reset that column's sizes to the type's defaults.
            _initializing = true;
            UpdateUI_SelectColumn(_columns.CurrentCell.RowIndex, false);
            _initializing = false;
        }

        /// <summary>
        /// Copies the edited grid text, as it stands, into the name property of the array entry at
        /// the same row, so a rename in the grid becomes the column's new name, then asks listeners
        /// to revalidate.
        /// </summary>
        private void Columns_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            (_derivedColumns[e.RowIndex] as ObjectInstance)[JavaScriptConst.DerivedColumnName] = _columns[e.ColumnIndex, e.RowIndex].Value;

            _validateColumns?.Invoke(this, null);
        }

        /// <summary>
        /// Linking a row to an input column copies that column's name, type and sizes onto it and
        /// locks the name cell. Picking AddNew (index 0) removes only the link and unlocks the
        /// name; the copied name, type and sizes stay as they are.
        /// </summary>
        private void _inputColumnName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_initializing || _columns.CurrentCell == null)
                return;

            int row = _columns.CurrentCell.RowIndex;
            ObjectInstance column = _derivedColumns[row] as ObjectInstance;

            if (_inputColumnName.SelectedIndex > 0)
            {
                string inputCol = _inputColumnName.SelectedValue.ToString();
                SetColumnData(row, JavaScriptConst.DerivedColumnOriginalColumn, inputCol);

                // The lookup uses the list's Value, the bare column name without the quotes shown
                // in the list.
                IDTSVirtualInputColumn100 vin = _componentInput.GetVirtualInput().VirtualInputColumnCollection.GetVirtualInputColumnByName(null, inputCol);
                // This overwrites the derived column's name as well, so a linked column is named
                // after its input.
                SetupDerivedColumn(column, vin);

                _columns.CurrentCell.ReadOnly = true;
                SelectColumn(column);
            }
            else
            {
                column.Delete(JavaScriptConst.DerivedColumnOriginalColumn, false);
                _columns.CurrentCell.ReadOnly = false;
            }

            UpdateUI_InputColumn();
            // Redraws the cell so it gains or drops the "<-- input" suffix.
            UpdateColumnCell(column, _columns.CurrentCell);
        }

        /// <summary>
        /// Finds the first free name in the sequence Column, Column 1, Column 2 and so on. On each
        /// clash the counter goes up and the whole array is scanned again, since an earlier entry
        /// may already hold the new candidate. For example, with Column and Column 1 taken, the
        /// result is Column 2. The comparison is exact and case-sensitive.
        /// </summary>
        private string GetUniqueColumnName()
        {
            bool repeat;
            int ctr = 0;
            string colName = "Column";

            do
            {
                repeat = false;

                foreach (var column in _derivedColumns.ElementValues)
                {
                    string name = TypeUtilities.UnwrapClrValues((column as ObjectInstance)[JavaScriptConst.DerivedColumnName]) as string;
                    if (colName == name)
                    {
                        repeat = true;
                        ctr++;
                        colName = $"Column {ctr}";
                        break;
                    }
                }
            }
            while (repeat);

            return colName;
        }

        /// <summary>
        /// Adds a grid row and a matching script object at the end. The new column is a DT_WSTR
        /// output column with a unique name and the type's default sizes. The grid row exists
        /// before the array entry, so without _initializing the SelectionChanged raised by setting
        /// CurrentCell would index one past the end of the array.
        /// </summary>
        private void btn_add_Click(object sender, System.EventArgs e)
        {
            _initializing = true;

            int newRow = _columns.Rows.Add();
            DataGridViewCell cell = _columns[JavaScriptConst.DerivedColumnName, newRow];
            _columns.CurrentCell = cell;

            var engine = _derivedColumns.Engine;
            var columnObj = engine.Object.Construct();
            columnObj[JavaScriptConst.DerivedColumnName] = GetUniqueColumnName();
            columnObj[JavaScriptConst.DerivedColumnDataType] = TypeUtilities.WrapClrValues(engine, DataType.DT_WSTR);
            SetDataTypeDefaults(columnObj);
            // Push lands at index newRow because the array had exactly as many entries as the grid
            // had rows.
            ArrayInstance.Push(_derivedColumns, columnObj);

            UpdateUI_Data(true);
            UpdateUI_InputColumn();
            UpdateColumnCell(columnObj, cell);
            UpdateUI_SelectColumn(_columns.CurrentCell.RowIndex, false);
            _jsEditor.Clean();

            // Makes the name cell writable in case it was left read-only; BeginEdit(true) selects
            // the whole proposed name so typing replaces it.
            cell.ReadOnly = false;
            _columns.BeginEdit(true);

            btnRemoveColumn.Enabled = true;

            _initializing = false;
        }

        /// <summary>
        /// Removes the current row from the array and the grid at the same index, array first. The
        /// grid then picks a new current cell by itself. When none is left, the fields are cleared
        /// and locked and Remove is disabled; otherwise the new current row is shown.
        /// </summary>
        private void btn_remove_Click(object sender, System.EventArgs e)
        {
            if (_columns.CurrentCell != null && !_initializing)
            {
                _initializing = true;

                ArrayInstance.Splice(_derivedColumns, _columns.CurrentCell.RowIndex, 1);
                // RowIndex still names the removed row here, because the array splice does not
                // touch the grid.
                _columns.Rows.RemoveAt(_columns.CurrentCell.RowIndex);

                if (_columns.CurrentCell == null)
                {
                    UpdateUI_NoData();
                    btnRemoveColumn.Enabled = false;
                }
                else
                {
                    UpdateUI_Data(true);
                    UpdateUI_InputColumn();

                    UpdateUI_SelectColumn(_columns.CurrentCell.RowIndex, false);
                }

                _validateColumns?.Invoke(this, null);

                _initializing = false;
            }
        }

        /// <summary>
        /// Stores the chosen DataType, then resets length, precision, scale and code page to that
        /// type's defaults, replacing any sizes entered before. It enables only the fields the type
        /// uses, shows the new sizes and re-evaluates the expression against the new type.
        /// _initializing stays set throughout, so the size fields' handlers do not store the shown
        /// values again.
        /// </summary>
        private void _columnDataType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_initializing || _columns.CurrentCell == null)
                return;

            _initializing = true;

            int row = _columns.CurrentCell.RowIndex;

            // The list holds enum names from _TypeChoices, so parsing the selected name gives back
            // the DataType value.
            var dataType = (DataType)System.Enum.Parse(typeof(DataType), _data_type.SelectedValue.ToString());
            SetColumnData(row, JavaScriptConst.DerivedColumnDataType, TypeUtilities.WrapClrValues(_derivedColumns.Engine, dataType));

            ObjectInstance column = _derivedColumns[row] as ObjectInstance;
            SetDataTypeDefaults(column);
            UpdateUI_InputColumn();
            UpdateUI_AlterColumn(column);

            _jsEditor.ColumnDataType = _data_type.SelectedItem.ToString();
            _jsEditor.Evaluate();

            _validateColumns?.Invoke(this, null);

            _initializing = false;
        }

        /// <summary>
        /// A length of 0 is stored as no length. SetColumnData deletes the property for null, and
        /// GetLength reads a missing property back as 0, so 0 round-trips: 0 deletes the property,
        /// while 50 stores 50.
        /// </summary>
        private void numLength_ValueChanged(object sender, System.EventArgs e)
        {
            if (_initializing)
                return;

            decimal? value = numLength.Value;
            if (value == 0)
                value = null;

            SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnLength, value);

            _validateColumns?.Invoke(this, null);
        }

        /// <summary>
        /// Same zero-means-unset rule as numLength_ValueChanged, applied to precision.
        /// </summary>
        private void numPrecision_ValueChanged(object sender, System.EventArgs e)
        {
            if (_initializing)
                return;

            decimal? value = numPrecision.Value;
            if (value == 0)
                value = null;

            SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnPrecision, value);

            _validateColumns?.Invoke(this, null);
        }

        /// <summary>
        /// Same zero-means-unset rule as numLength_ValueChanged, applied to scale.
        /// </summary>
        private void numScale_ValueChanged(object sender, System.EventArgs e)
        {
            if (_initializing)
                return;

            decimal? value = numScale.Value;
            if (value == 0)
                value = null;

            SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnScale, value);

            _validateColumns?.Invoke(this, null);
        }

        /// <summary>
        /// Same zero-means-unset rule, applied to code page; GetDerivedColumnsScript then leaves a
        /// code page of 0 out of the script.
        /// </summary>
        private void numCodePage_ValueChanged(object sender, System.EventArgs e)
        {
            if (_initializing)
                return;

            decimal? value = numCodePage.Value;
            if (value == 0)
                value = null;

            SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnCodePage, value);

            _validateColumns?.Invoke(this, null);
        }

        /// <summary>
        /// Sets the data of a derived column.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        void SetColumnData(int index, string name, object value)
        {
            // index must be a valid array position; handlers pass the grid's current row index.
            ObjectInstance column = _derivedColumns[index] as ObjectInstance;

            // Null removes the property rather than storing a null, so readers see it as missing;
            // any other value is wrapped for the script engine first.
            if (value == null)
            {
                column.Delete(name, false);
                return;
            }

            column[name] = TypeUtilities.WrapClrValues(_derivedColumns.Engine, value);
        }
    }
}
