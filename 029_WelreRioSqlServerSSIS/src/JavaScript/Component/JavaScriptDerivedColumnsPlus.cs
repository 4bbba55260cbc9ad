/*
 * A WinForms panel for editing derived output columns. Each column is a JavaScript object kept in
 * a Jurassic array: the grid lists the columns, the side panel edits the source column, data type
 * and size values, and the embedded JavaScript editor edits the expression. Each user edit is
 * written back into the matching object through SetColumn, which can remove a key, and most edits
 * raise ValidateColumns. Grid row i and array element i stand for the same column, and the
 * updating flag stops handlers from writing back while the code itself is changing controls. The
 * host builds the control, calls LoadDerivedColumns to fill the source-column choices that the
 * selection code depends on, then calls RefreshData, and later reads the result as script text
 * through GetDerivedColumnsScript or as errors through ValidateExpressions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using WelreRio.SqlServer.SSIS.Properties;
using Jurassic.Library;
using Jurassic;
using System.Dynamic;
using System.Text.RegularExpressions;


namespace JavaScript.Component
{
    public class JavaScriptDerivedColumnsPlus : UserControl
    {
        /// <summary>
        /// Names of every DataType enum member, used as the data source of cbDataTypes;
        /// OnTypeSelected turns the selected name back into the enum with Enum.Parse, so the list
        /// and the parse must stay in step.
        /// </summary>
        private static string[] DataTypeItems = ((DataType[])Enum.GetValues(typeof(DataType))).Select(p => p.ToString()).ToArray();

        /// <summary>
        /// Column objects with the keys Name, SourceColumnName, DataType, Expression, Length,
        /// Precision, Scale and CodePage; the element at index i belongs to grid row i, so adding
        /// and removing must change both sides at the same index.
        /// </summary>
        private ArrayInstance columnsArray;

        private JavaScriptParametersComponentStorage paramStorage;

        private IDTSInput100 connectedInput;

        private TaskHost taskHost;

        /// <summary>
        /// True while code changes controls itself, so that the SelectionChanged,
        /// SelectedIndexChanged and ValueChanged handlers return early instead of writing view
        /// values back into the column objects.
        /// </summary>
        private bool updating;

        private EventHandler validateColumns;

        public event EventHandler ValidateColumns
        {
            // Adds the handler without a lock: it combines it with the delegate it read, and
            // CompareExchange stores the result only if the field still holds that delegate; if
            // another thread changed it meanwhile, the loop retries with the newer value.
            add
            {
                EventHandler preValue;
                EventHandler newValue = this.validateColumns;
                do
                {
                    preValue = newValue;
                    var combined = (EventHandler) Delegate.Combine(preValue, value);
                    newValue = Interlocked.CompareExchange(ref this.validateColumns, combined, preValue);
                }
                while (newValue != preValue);
            }
            remove
            {
                // Same compare-and-retry loop as add, but with Delegate.Remove, so a handler that
                // is not present leaves the field unchanged.
                EventHandler preValue;
                EventHandler newValue = this.validateColumns;
                do
                {
                    preValue = newValue;
                    var removed = (EventHandler) Delegate.Remove(preValue, value);
                    newValue = Interlocked.CompareExchange(ref this.validateColumns, removed, preValue);
                }
                while (newValue != preValue);
            }
        }

        public JavaScriptDerivedColumnsPlus(JavaScriptParametersComponentStorage paramStorage, TaskHost taskHost, IDTSInput100 input)
        {
            InitializeComponent();

            this.paramStorage = paramStorage;
            this.taskHost = taskHost;
            this.connectedInput = input;

            ScriptEngine engine = paramStorage.ExecutionHelper.Engine;

            // Init view nodes
            this.columnsArray = JavaScriptComponentStorage.GetDerivedColumns(paramStorage);
            // With no stored columns the control starts from an empty JavaScript array, so every
            // later loop over columnsArray sees Length 0 instead of null.
            if (this.columnsArray == null)
            {
                this.columnsArray = engine.Array.Construct();
            }

            this.scriptControl1.TaskHost = taskHost;
            this.scriptControl1.ParamsStorage = paramStorage;
            this.scriptControl1.Mode = "Expression";
            // Editor changes are applied to the row of the current grid cell. A DataType change is
            // taken only when the type combo is enabled, meaning the column is not copied from an
            // input, and it stores both the type and the current editor text. Any other property
            // is stored under its own name.
            this.scriptControl1.PropertyChanged += (a, b) =>
            {
                if (b.Property == "DataType")
                {
                    if (this.cbDataTypes.Enabled)
                    {
                        // When this changes the selected item, SelectedIndexChanged fires, so
                        // OnTypeSelected may already have reset Length, Precision, Scale and
                        // CodePage to type defaults before the two SetColumn calls below.
                        this.cbDataTypes.SelectedItem= (string) b.Value;

                        // Update DataType
                        SetColumn(this.gridColumns.CurrentCell.RowIndex, "DataType", TypeUtilities.WrapClrValues(engine, Enum.Parse(typeof(DataType), (string) b.Value)));
                        SetColumn(this.gridColumns.CurrentCell.RowIndex, "Expression", this.scriptControl1.Text);

                        if (this.validateColumns != null) this.validateColumns(this, null);
                    }
                }
                else
                {
                    SetColumn(this.gridColumns.CurrentCell.RowIndex, b.Property, b.Value);

                    if (this.validateColumns != null) this.validateColumns(this, null);
                }
            };
        }

        /// <summary>
        /// Builds the "Copy From Input" choices, binds them to cbColumns and hands the same list to
        /// the editor. The updating flag keeps OnColumnSelected from reacting to the data source
        /// assignment. Run this before RefreshData, because selecting a row sets
        /// cbColumns.SelectedIndex, which needs at least the first entry.
        /// </summary>
        public void LoadDerivedColumns()
        {
            this.updating = true;

            this.scriptControl1.VirtualColumns = FillColumnDataTypes();
            this.scriptControl1.Input = this.connectedInput;
            this.scriptControl1.LoadControlData();

            this.updating = false;
        }

        /// <summary>
        /// Replaces the parameter storage and, when given a non-null array, the columns; a null
        /// array keeps the current one. It then rebuilds the grid with one row per array element
        /// and loads the current row into the side panel and editor, or clears them when there is
        /// none.
        /// </summary>
        public void RefreshData(JavaScriptParametersComponentStorage parameterStorage, ArrayInstance newColumnsArray)
        {
            this.updating = true;

            this.paramStorage = parameterStorage;
            if (newColumnsArray != null)
            {
                this.columnsArray = newColumnsArray;
            }

            this.scriptControl1.ParamsStorage = this.paramStorage;
            this.scriptControl1.Refresh();

            this.gridColumns.Rows.Clear();
            for (int i = 0; i < this.columnsArray.Length; i++)
            {
                ObjectInstance columnObject = this.columnsArray[i] as ObjectInstance;
                this.gridColumns.Rows.Add();
                DataGridViewCell cell = this.gridColumns.Rows[i].Cells[0];

                ResolveColumnAlias(columnObject, cell);
            }

            // No current cell means no column to edit, so the panel and editor are reset and
            // disabled and Remove is turned off.
            if (this.gridColumns.CurrentCell == null)
            {
                ClearColumn();
                this.btnRemove.Enabled = false;
            }
            else
            {
                EnableColumn(true);
                // resetCaret: true skips moving the editor caret to the start.
                ColumnPropertiesChanged(this.gridColumns.CurrentCell.RowIndex, resetCaret: true);
            }

            this.updating = false;
        }

        /// <summary>
        /// Evaluates each named column's non-blank expression against one context object shared by
        /// all columns and returns one message per failing column; an empty list means every
        /// expression passed. Elements that are not objects or have no string Name are skipped.
        /// </summary>
        public List<string> ValidateExpressions()
        {
            List<string> errors = new List<string>();

            ObjectInstance context = this.paramStorage.ExecutionHelper.Engine.Object.Construct();

            // Look into node columns
            for (int i = 0; i < this.columnsArray.Length; i++)
            {
                ObjectInstance phColumn = this.columnsArray[i] as ObjectInstance;
                if (phColumn == null)
                {
                    continue;
                }

                String columnName = TypeUtilities.UnwrapClrValues(phColumn[(object)"Name"]) as String;
                if(columnName ==  null)
                {
                    continue;
                }

                // Expression
                string expression = TypeUtilities.UnwrapClrValues(phColumn[(object)"Expression"]) as string;
                // Expressions that begin with "return" followed by whitespace are not evaluated: "
                // return x;" is skipped, while "returnValue + 1" is evaluated because no
                // whitespace follows the word.
                if (!string.IsNullOrWhiteSpace(expression) && !Regex.Match(expression, @"^\s*return\s").Success)
                {
                    // The outer catch reports a failure to build the evaluation parameters from
                    // the task's variables; the inner catch reports an exception thrown during
                    // evaluation.
                    try
                    {
                        dynamic parameters = JavaScriptEditor.GetExpressionEvalParameters(context, expression, ((DtsContainer)this.taskHost).Variables);
                        IDictionary<string, object> evalParams = parameters;
                        try
                        {
                            ArrayInstance scriptErrors = paramStorage.ExecutionHelper.Engine.Array.Construct();
                            JavaScriptEditor.EvaluateExpression(expression, evalParams, context, scriptErrors);
                            if (scriptErrors.Length > 0)
                            {
                                string errorMessages = string.Empty;
                                // Errors the evaluation wrote into scriptErrors are joined with
                                // commas, e.g. elements "a" and "b" give "a,b", and reported as
                                // one variables error for the column.
                                foreach (object varVal in scriptErrors.ElementValues)
                                {
                                    if(errorMessages.Length > 0)
                                    { 
                                        errorMessages += ",";
                                    }
                                    errorMessages += TypeUtilities.UnwrapClrValues(varVal);
                                    
                                }
                                errors.Add(String.Format(Res.DerivedColumnComponent.ErrorExpressionVariables_2P, columnName, errorMessages));
                            }
                        }
                        catch (Exception exc)
                        {
                            errors.Add(String.Format(Res.DerivedColumnComponent.ErrorExpressionExecute_2P, columnName, exc.Message));
                        }
                    }
                    catch (Exception exc)
                    {
                        errors.Add(String.Format(Res.DerivedColumnComponent.ErrorExpressionParameters_2P, columnName, exc.Message));
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Serializes columnsArray as a JavaScript assignment, "&lt;ColumnsArrayFullName&gt; = [",
        /// then one object literal per object element separated by ",\n", then "];". An empty array
        /// gives "... = [];". DataType is written as the bare enum name. For example Name "New",
        /// DT_STR, Length 50 and CodePage 1252 become {Name: "New", DataType: DT_STR, Expression:
        /// "", Length: 50, CodePage: 1252}.
        /// </summary>
        public string GetDerivedColumnsScript()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(WelreRio.SqlServer.SSIS.JavaScriptConst.ColumnsArrayFullName);
            builder.Append(" = [");
            bool first = true;
            for (int i = 0; i < this.columnsArray.Length; i++)
            {
                ObjectInstance column = this.columnsArray[i] as ObjectInstance;
                if (column == null)
                {
                    continue;
                }
                // A newline goes before the first object only; every later object is preceded by
                // ",\n", so no trailing comma is written.
                if (first)
                {
                    builder.AppendLine();
                    first = false;
                }
                else
                {
                    builder.AppendLine(",");
                }

                builder.Append("{");

                string columnName = TypeUtilities.UnwrapClrValues(column[(object)"Name"]) as string;
                builder.AppendFormat("{0}: {1}", "Name", StringifyPropertyValue(JSONObject.Stringify(this.columnsArray.Engine, columnName) ?? "null"));

                string sourceColumnName = TypeUtilities.UnwrapClrValues(column["SourceColumnName"]) as string;
                // SourceColumnName is written only for columns copied from an input, so columns
                // without one reload without the key.
                if (sourceColumnName != null)
                {
                    builder.AppendFormat(", {0}: {1}", "SourceColumnName", StringifyPropertyValue(JSONObject.Stringify(this.columnsArray.Engine, sourceColumnName)));
                }

                // Written without quotes through the enum's ToString, e.g. DT_STR; a missing or
                // non-enum value falls back to DT_EMPTY.
                builder.AppendFormat(", {0}: {1}", "DataType", GetColumnDataType(column));

                string expression = TypeUtilities.UnwrapClrValues(column["Expression"]) as string;
                string formatStr = ", {0}: {1}";
                // A null expression is written as an empty string.
                builder.AppendFormat(formatStr, "Expression", StringifyPropertyValue(JSONObject.Stringify(this.columnsArray.Engine, expression ?? string.Empty)));

                int dataTypeLength = GetColumnDataTypeLength(column);
                // Zero or negative lengths, precisions and scales are left out, and CodePage only
                // when it is 0. On reload the key is then absent and the getters return 0 again,
                // so the text round-trips.
                if (dataTypeLength > 0)
                {
                    builder.AppendFormat(formatStr, "Length", dataTypeLength);
                }

                int precision = GetColumnPrecision(column);
                if (precision > 0)
                {
                    builder.AppendFormat(formatStr, "Precision", precision);
                }

                int scale = GetColumnScale(column);
                if (scale > 0)
                {
                    builder.AppendFormat(formatStr, "Scale", scale);
                }

                int codePage = GetColumnCodePage(column);
                if (codePage != 0)
                {
                    builder.AppendFormat(formatStr, "CodePage", codePage);
                }

                builder.Append("}");
            }

            builder.Append("];");

            return builder.ToString();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Scales the designer row height by the DPI factor and rounds up, so rows never shrink
            // below the scaled text: 24 at 1.25 gives 30, and 24 at 1.1 gives 26.4, which becomes
            // 27.
            float dpiScale = HighDpiHelper.GetDpiScale(this);
            this.gridColumns.RowTemplate.Height = (int)Math.Ceiling((double)(this.gridColumns.RowTemplate.Height * dpiScale));
        }

        /// <summary>
        /// JSON string output already contains double quotes and is returned unchanged. Otherwise
        /// the first and last characters are dropped and the rest is wrapped in double quotes, e.g.
        /// 'x' becomes "x". Such a value must be at least two characters long.
        /// </summary>
        private static string StringifyPropertyValue(string val)
        {
            if (val.Contains("\""))
                return val;
            return string.Format("\"{0}\"", val.Substring(1, val.Length - 2));
        }

        /// <summary>
        /// Any stored value that is not an unwrapped DataType enum, including a missing key, gives
        /// DT_EMPTY.
        /// </summary>
        private static DataType GetColumnDataType(ObjectInstance column)
        {
            object dataType = TypeUtilities.UnwrapClrValues(column["DataType"]);
            DataType retVal = DataType.DT_EMPTY;

            if (dataType is DataType)
            {
                retVal = (DataType)dataType;
            }

            return retVal;
        }

        /// <summary>
        /// Returns 0 unless the stored value is numeric. Convert.ToInt32 rounds to even, so 10.5
        /// gives 10 and 11.5 gives 12. The precision, scale and code page getters below follow the
        /// same rule.
        /// </summary>
        private static int GetColumnDataTypeLength(ObjectInstance column)
        {
            object length = TypeUtilities.UnwrapClrValues(column["Length"]);
            int retVal = 0;

            if (TypeUtilities.IsNumeric(length))
            {
                retVal = Convert.ToInt32(length);
            }

            return retVal;
        }

        private static int GetColumnPrecision(ObjectInstance column)
        {
            object precision = TypeUtilities.UnwrapClrValues(column["Precision"]);
            int retVal = 0;

            if (TypeUtilities.IsNumeric(precision))
            {
                retVal = Convert.ToInt32(precision);
            }

            return retVal;
        }

        private static int GetColumnScale(ObjectInstance column)
        {
            object scale = TypeUtilities.UnwrapClrValues(column["Scale"]);
            int retVal = 0;

            if (TypeUtilities.IsNumeric(scale))
            {
                retVal = Convert.ToInt32(scale);
            }

            return retVal;
        }

        private static int GetColumnCodePage(ObjectInstance column)
        {
            object codePage = TypeUtilities.UnwrapClrValues(column["CodePage"]);
            int retVal = 0;

            if (TypeUtilities.IsNumeric(codePage))
            {
                retVal = Convert.ToInt32(codePage);
            }

            return retVal;
        }

        private void ClearViewColumns()
        {
            // Index 0 is the "add new" entry that FillColumnDataTypes always puts first, meaning
            // no source column.
            this.cbColumns.SelectedIndex = 0;
            this.cbDataTypes.SelectedIndex = 0;
            this.tbLength.Value = Decimal.Zero;
            this.tbPrecision.Value = Decimal.Zero;
            this.tbScale.Value = Decimal.Zero;
            this.tbCodePage.Value = Decimal.Zero;
            this.scriptControl1.Clean();
        }

        private void ClearColumn()
        {
            ClearViewColumns();
            EnableColumn(false);
        }

        /// <summary>
        /// Turns the property panel (splitContainer2's lower half) and the editor on or off
        /// together.
        /// </summary>
        private void EnableColumn(bool enable)
        {
            this.splitContainer2.Panel2.Enabled = enable;
            this.scriptControl1.Enabled = enable;
        }

        /// <summary>
        /// A column copied from an input keeps that input's type and sizes, so all type fields are
        /// locked. Otherwise each numeric box is enabled only when ControlUtils says the current
        /// data type uses that value. Needs a current grid cell.
        /// </summary>
        private void EnableColumnSpecial()
        {
            ObjectInstance column = (ObjectInstance) this.columnsArray[this.gridColumns.CurrentCell.RowIndex];
            string sourceColumnName = TypeUtilities.UnwrapClrValues(column["SourceColumnName"]) as string;
            DataType dataType = GetColumnDataType(column);
            if (sourceColumnName == null)
            {
                this.cbDataTypes.Enabled = true;
                this.tbLength.Enabled = !ControlUtils.DataTypeLengthIgnored(dataType);
                this.tbPrecision.Enabled = !ControlUtils.PrecisionIgnored(dataType);
                this.tbScale.Enabled = !ControlUtils.ScaleIgnored(dataType);
                this.tbCodePage.Enabled = !ControlUtils.CodePageIgnored(dataType);
            }
            else
            {
                this.cbDataTypes.Enabled = false;
                this.tbLength.Enabled = false;
                this.tbPrecision.Enabled = false;
                this.tbScale.Enabled = false;
                this.tbCodePage.Enabled = false;
            }
        }

        /// <summary>
        /// A copied column shows its input as well, e.g. Name "Total" with source "Amount" shows
        /// "Total (Amount)", and the cell becomes read-only so the name is not edited there. The
        /// cell is never set back to editable here.
        /// </summary>
        private static void ResolveColumnAlias(ObjectInstance column, DataGridViewCell cell)
        {
            string columnName = TypeUtilities.UnwrapClrValues(column["Name"]) as string;
            string sourceColumnName = TypeUtilities.UnwrapClrValues(column["SourceColumnName"]) as string;

            if (sourceColumnName != null)
            {
                columnName = string.Format("{0} ({1})", columnName, sourceColumnName);
                cell.ReadOnly = true;
            }

            cell.Value = columnName;
        }

        /// <summary>
        /// Pushes the column at rowIndex into the view: source selection, editor type and text,
        /// field enablement, then type and size values.
        /// </summary>
        private void ColumnPropertiesChanged(int rowIndex, bool resetCaret = false)
        {
            ObjectInstance column = (ObjectInstance)this.columnsArray[rowIndex];

            // Columns
            string sourceColumnName = TypeUtilities.UnwrapClrValues(column["SourceColumnName"]) as string;
            if (sourceColumnName == null)
            {
                this.cbColumns.SelectedIndex = 0;
            }
            else
            {
                // Selects by value, which matches the input column name that FillColumnDataTypes
                // set as each entry's Value.
                this.cbColumns.SelectedValue = sourceColumnName;
            }

            // Datatype
            DataType dataType = GetColumnDataType(column);

            // Expression
            string expression = TypeUtilities.UnwrapClrValues(column["Expression"]) as string;

            // Init editor.
            this.scriptControl1.ColumnDataType = dataType.ToString();
            this.scriptControl1.Text = expression ?? string.Empty;
            // With resetCaret false the caret goes to the start of the newly loaded text; true
            // leaves it where the editor puts it.
            if (!resetCaret)
            {
                this.scriptControl1.SetPosition(0, 0);
            }

            EnableColumnSpecial();
            UpdateColumnView(column);
        }

        private void UpdateColumnView(ObjectInstance column)
        {
            // Datatype
            DataType dataType = GetColumnDataType(column);
            this.cbDataTypes.SelectedItem = dataType.ToString();

            // Meta info
            UpdateColumnViewMeta(column);
        }

        /// <summary>
        /// Missing or non-numeric values show as 0. Each value must lie within the NumericUpDown
        /// range set in InitializeComponent (0 to 1000000), or assigning Value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateColumnViewMeta(ObjectInstance column)
        {
            object length = TypeUtilities.UnwrapClrValues(column["Length"]);
            int tmpInt = 0;
            if (TypeUtilities.IsNumeric(length))
            {
                tmpInt = Convert.ToInt32(length);
            }
            this.tbLength.Value = tmpInt;

            object precision = TypeUtilities.UnwrapClrValues(column["Precision"]);
            int tmpPre = 0;
            if (TypeUtilities.IsNumeric(precision))
            {
                tmpPre = Convert.ToInt32(precision);
            }
            this.tbPrecision.Value = tmpPre;

            object scale = TypeUtilities.UnwrapClrValues(column["Scale"]);
            int tmpSca = 0;
            if (TypeUtilities.IsNumeric(scale))
            {
                tmpSca = Convert.ToInt32(scale);
            }
            this.tbScale.Value = tmpSca;

            object codePage = TypeUtilities.UnwrapClrValues(column["CodePage"]);
            int tmpCod = 0;
            if (TypeUtilities.IsNumeric(codePage))
            {
                tmpCod = Convert.ToInt32(codePage);
            }
            this.tbCodePage.Value = tmpCod;
        }

        /// <summary>
        /// Entry 0 is the "add new" choice; after it comes one entry per virtual input column that
        /// is associated with an output column. For an input column City the display text is Copy
        /// "$City" and the value is City.
        /// </summary>
        private List<JavaScriptEditor.InputItemData> FillColumnDataTypes()
        {
            List<JavaScriptEditor.InputItemData> inputItems = new List<JavaScriptEditor.InputItemData>();
            inputItems.Add(new JavaScriptEditor.InputItemData()
            {
                Value = Res.DerivedColumnComponent.AddNew,
                Name = Res.DerivedColumnComponent.AddNew
            });

            IDTSVirtualInputColumnCollection100 columns = this.connectedInput.GetVirtualInput().VirtualInputColumnCollection;
            for (int i = 0; i < columns.Count; i++)
            {
                IDTSVirtualInputColumn100 column = columns[i];
                if (column.IsAssociatedWithOutputColumn)
                {
                    inputItems.Add(new JavaScriptEditor.InputItemData()
                    {
                        Value = column.Name,
                        Name = @"Copy ""$" + column.Name + "\"",
                        Type = column.DataType.ToString()
                    });
                }
            }

            this.cbColumns.DataSource = inputItems;
            this.cbColumns.DisplayMember = "Name";
            this.cbColumns.ValueMember = "Value";
            return inputItems;
        }

        private void OnCurrentColumnChanged(object sender, EventArgs e)
        {
            // Skipped while the code is itself changing the grid or when the current cell has no
            // row.
            if (this.updating || this.gridColumns.CurrentCell.RowIndex == -1)
            {
                return;
            }

            this.updating = true;
            ColumnPropertiesChanged(this.gridColumns.CurrentCell.RowIndex, resetCaret: false);
            this.updating = false;
        }

        /// <summary>
        /// Copies the edited cell text into the Name of the array element at the same row index,
        /// then asks listeners to revalidate.
        /// </summary>
        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ((ObjectInstance)this.columnsArray[e.RowIndex])["Name"] = this.gridColumns[e.ColumnIndex, e.RowIndex].Value;

            if (this.validateColumns != null) this.validateColumns(this, null);
        }

        // Insert new column
        private void OnAddClicked(object sender, EventArgs e)
        {
            // The grid row is added and made current first, so its index equals the index the
            // pushed object takes at the end of the array. This holds only while the grid and the
            // array have the same length.
            this.updating = true;
            int rowIndex = this.gridColumns.Rows.Add();
            DataGridViewCell cell = this.gridColumns["Name", rowIndex];
            this.gridColumns.CurrentCell = cell;

            ScriptEngine engine = ((ObjectInstance)this.columnsArray).Engine;
            ObjectInstance column = engine.Object.Construct();
            column["Name"] = GeNewColumnName();
            // New columns start as DT_STR, and SetColumnDefaultValues then fills that type's
            // default sizes and code page.
            column["DataType"] = TypeUtilities.WrapClrValues(engine, DataType.DT_STR);
            SetColumnDefaultValues(column);
            ArrayInstance.Push((ObjectInstance)this.columnsArray, column);

            EnableColumn(true);
            EnableColumnSpecial();
            ResolveColumnAlias(column, cell);
            ColumnPropertiesChanged(this.gridColumns.CurrentCell.RowIndex);
            this.scriptControl1.Clean();
            cell.ReadOnly = false;
            // The grid's EditMode is EditOnF2, so editing of the new name must be started
            // explicitly; true selects the whole text.
            this.gridColumns.BeginEdit(true);
            this.btnRemove.Enabled = true;

            this.updating = false;
        }

        /// <summary>
        /// Starts from "New" and rescans the whole array after each clash, trying "New 1", "New 2"
        /// and so on. With names New and New 1 present, the first pass hits New and tries "New 1",
        /// the second pass hits New 1 and tries "New 2", and the third pass finds no clash and
        /// returns it.
        /// </summary>
        private string GeNewColumnName()
        {
            // Test if New Col exists
            bool flag = false;
            int count = 0;
            string result = "New";
            do
            {
                flag = false;
                foreach (object column in this.columnsArray.ElementValues)
                {
                    string name = TypeUtilities.UnwrapClrValues(((ObjectInstance)column)["Name"]) as string;
                    if (result == name)
                    {
                        flag = true;
                        count++;
                        result = string.Format("{0} {1}", "New", count);
                        break;
                    }
                }
            }
            while (flag);

            return result;
        }

        private void OnRemoveClicked(object sender, EventArgs e)
        {
            if (this.gridColumns.CurrentCell == null || this.updating)
            {
                return;
            }

            this.updating = true;

            // Removing from the array before the grid row means both calls use the same
            // CurrentCell.RowIndex; after RemoveAt the grid moves the current cell or leaves it
            // null.
            ArrayInstance.Splice((ObjectInstance)this.columnsArray, this.gridColumns.CurrentCell.RowIndex, 1);
            this.gridColumns.Rows.RemoveAt(this.gridColumns.CurrentCell.RowIndex);

            // With the last row gone there is nothing to show, so the panel is cleared and
            // disabled; otherwise the row that is now current is loaded.
            if (this.gridColumns.CurrentCell == null)
            {
                ClearColumn();
                this.btnRemove.Enabled = false;
            }
            else
            {
                EnableColumn(true);
                EnableColumnSpecial();
                ColumnPropertiesChanged(this.gridColumns.CurrentCell.RowIndex);
            }

            if (this.validateColumns != null) this.validateColumns(this, null);

            this.updating = false;
        }

        /// <summary>
        /// Any choice past index 0 makes the column a copy of that input. SourceColumnName is
        /// stored and the input's name, type, length, precision, scale and code page overwrite the
        /// object's values, so the grid name changes too. Choosing index 0 only deletes
        /// SourceColumnName and leaves the other values as they were.
        /// </summary>
        private void OnColumnSelected(object sender, EventArgs e)
        {
            if (this.updating || this.gridColumns.CurrentCell == null)
            {
                return;
            }

            int rowIndex = this.gridColumns.CurrentCell.RowIndex;
            ObjectInstance col = (ObjectInstance)this.columnsArray[rowIndex];

            if (this.cbColumns.SelectedIndex > 0)
            {
                // Set SourceColumn
                string selectedColumn = this.cbColumns.SelectedValue.ToString();
                SetColumn(rowIndex, "SourceColumnName", selectedColumn);

                // Set DataType
                IDTSVirtualInputColumn100 inputColumn = this.connectedInput.GetVirtualInput().VirtualInputColumnCollection.GetVirtualInputColumnByName(null, selectedColumn);
                SetColumnDefaultValuesFromInputColumn(col, inputColumn);
                this.gridColumns.CurrentCell.ReadOnly = true;
                UpdateColumnView(col);
            }
            else
            {
                // Unset SourceColumn
                col.Delete((object)"SourceColumnName", false);
                this.gridColumns.CurrentCell.ReadOnly = false;
            }

            EnableColumnSpecial();
            ResolveColumnAlias(col, this.gridColumns.CurrentCell);
        }

        /// <summary>
        /// Stores the chosen type, resets the size values to that type's defaults, updates which
        /// fields are enabled and what they show, and re-evaluates the editor with the new type.
        /// The updating flag stops the box updates from firing the value-changed handlers.
        /// </summary>
        private void OnTypeSelected(object sender, EventArgs e)
        {
            if (this.updating || this.gridColumns.CurrentCell == null)
            {
                return;
            }

            this.updating = true;
            int rowIndex = this.gridColumns.CurrentCell.RowIndex;

            // Get selected type
            DataType selectedType = (DataType) Enum.Parse(typeof(DataType), this.cbDataTypes.SelectedValue.ToString());
            SetColumn(rowIndex, "DataType", TypeUtilities.WrapClrValues(((ObjectInstance)this.columnsArray).Engine, selectedType));

            ObjectInstance column = (ObjectInstance)this.columnsArray[rowIndex];
            SetColumnDefaultValues(column);
            EnableColumnSpecial();
            UpdateColumnViewMeta(column);
            this.scriptControl1.ColumnDataType = this.cbDataTypes.SelectedItem.ToString();
            this.scriptControl1.Evaluate();

            if (this.validateColumns != null) this.validateColumns(this, null);

            this.updating = false;
        }

        /// <summary>
        /// A value of 0 becomes null, and SetColumn then deletes the key. For example 0 removes
        /// Length while 50 stores 50, so a cleared box gives the same column as one that never had
        /// the key. Precision, Scale and CodePage below follow the same rule.
        /// </summary>
        private void TbLengthValueChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }

            Nullable<decimal> tmp = new Nullable<decimal>(this.tbLength.Value);
            Nullable<decimal> nullable = tmp;
            decimal num = 0;
            if ((nullable.GetValueOrDefault() == num) & nullable.HasValue)
            {
                tmp = null;
            }
            this.SetColumn(this.gridColumns.CurrentCell.RowIndex, "Length", tmp);

            if (this.validateColumns != null) this.validateColumns(this, null);
        }

        private void TbPrecisionValueChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }

            Nullable<decimal> tmp = new Nullable<decimal>(this.tbPrecision.Value);
            Nullable<decimal> nullable = tmp;
            decimal num = 0;
            if ((nullable.GetValueOrDefault() == num) & nullable.HasValue)
            {
                tmp = null;
            }
            this.SetColumn(this.gridColumns.CurrentCell.RowIndex, "Precision", tmp);

            if (this.validateColumns != null) this.validateColumns(this, null);
        }

        private void TbScaleValueChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }

            Nullable<decimal> tmp = new Nullable<decimal>(this.tbScale.Value);
            Nullable<decimal> nullable = tmp;
            decimal num = 0;
            if ((nullable.GetValueOrDefault() == num) & nullable.HasValue)
            {
                tmp = null;
            }
            this.SetColumn(this.gridColumns.CurrentCell.RowIndex, "Scale", tmp);

            if (this.validateColumns != null) this.validateColumns(this, null);
        }

        private void TbCodePageValueChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }

            Nullable<decimal> tmp = new Nullable<decimal>(this.tbCodePage.Value);
            Nullable<decimal> nullable = tmp;
            decimal num = 0;
            if ((nullable.GetValueOrDefault() == num) & nullable.HasValue)
            {
                tmp = null;
            }
            this.SetColumn(this.gridColumns.CurrentCell.RowIndex, "CodePage", tmp);

            if (this.validateColumns != null) this.validateColumns(this, null);
        }

        /// <summary>
        /// Overwrites all four size values with the ControlUtils defaults for the column's current
        /// type; the default code page also depends on the component's LocaleID.
        /// </summary>
        private void SetColumnDefaultValues(ObjectInstance column)
        {
            DataType dataType = GetColumnDataType(column);

            column["Length"] = ControlUtils.GetDefaultDataTypeLength(dataType);
            column["Precision"] = ControlUtils.GetDefaultPrecision(dataType);
            column["Scale"] = ControlUtils.GetDefaultScale(dataType);
            column["CodePage"] = ControlUtils.GetDefaultCodePage(dataType, this.paramStorage.ComponentMetaData.LocaleID);
        }

        private void SetColumnDefaultValuesFromInputColumn(ObjectInstance column, IDTSVirtualInputColumn100 inputColumn)
        {
            // The input's DataType is wrapped for the engine, while the name and the numeric
            // values are stored as they come from the input column.
            ScriptEngine engine = ((ObjectInstance)this.columnsArray).Engine;

            column["Name"] = inputColumn.Name;
            column["DataType"] = TypeUtilities.WrapClrValues(engine, inputColumn.DataType);
            column["Length"] = inputColumn.Length;
            column["Precision"] = inputColumn.Precision;
            column["Scale"] = inputColumn.Scale;
            column["CodePage"] = inputColumn.CodePage;
        }

        // Set col value
        private void SetColumn(int colIndex, string key, object val)
        {
            // colIndex is a grid row index, which is also the array index. A null value deletes
            // the key, so the getters fall back to 0 or DT_EMPTY, instead of storing a null.
            ObjectInstance phCol = (ObjectInstance)this.columnsArray[colIndex];

            if (val == null)
            {
                phCol.Delete(key, false);
                return;
            }

            phCol[key] = TypeUtilities.WrapClrValues(((ObjectInstance)this.columnsArray).Engine, val);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.gridColumns = new System.Windows.Forms.DataGridView();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbCodePage = new System.Windows.Forms.NumericUpDown();
            this.tbScale = new System.Windows.Forms.NumericUpDown();
            this.tbPrecision = new System.Windows.Forms.NumericUpDown();
            this.tbLength = new System.Windows.Forms.NumericUpDown();
            this.cbDataTypes = new System.Windows.Forms.ComboBox();
            this.cbColumns = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scriptControl1 = new WelreRio.SqlServer.SSIS.JavaScriptEditor();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCodePage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.scriptControl1);
            this.splitContainer1.Size = new System.Drawing.Size(912, 528);
            this.splitContainer1.SplitterDistance = 223;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.btnRemove);
            this.splitContainer2.Panel1.Controls.Add(this.btnAdd);
            this.splitContainer2.Panel1.Controls.Add(this.gridColumns);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tbCodePage);
            this.splitContainer2.Panel2.Controls.Add(this.tbScale);
            this.splitContainer2.Panel2.Controls.Add(this.tbPrecision);
            this.splitContainer2.Panel2.Controls.Add(this.tbLength);
            this.splitContainer2.Panel2.Controls.Add(this.cbDataTypes);
            this.splitContainer2.Panel2.Controls.Add(this.cbColumns);
            this.splitContainer2.Panel2.Controls.Add(this.label9);
            this.splitContainer2.Panel2.Controls.Add(this.label7);
            this.splitContainer2.Panel2.Controls.Add(this.label5);
            this.splitContainer2.Panel2.Controls.Add(this.label4);
            this.splitContainer2.Panel2.Controls.Add(this.label3);
            this.splitContainer2.Panel2.Controls.Add(this.label2);
            this.splitContainer2.Size = new System.Drawing.Size(221, 526);
            this.splitContainer2.SplitterDistance = 315;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 0;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(83, 283);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 30);
            this.btnRemove.TabIndex = 2;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.OnRemoveClicked);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(2, 283);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 30);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Text = "New";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.OnAddClicked);
            // 
            // gridColumns
            // 
            this.gridColumns.AllowUserToAddRows = false;
            this.gridColumns.AllowUserToDeleteRows = false;
            this.gridColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridColumns.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Desktop;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridColumns.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.gridColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2});
            this.gridColumns.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.gridColumns.Location = new System.Drawing.Point(1, 1);
            this.gridColumns.MultiSelect = false;
            this.gridColumns.Name = "gridColumns";
            this.gridColumns.RowHeadersVisible = false;
            this.gridColumns.RowHeadersWidth = 51;
            this.gridColumns.RowTemplate.Height = 24;
            this.gridColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridColumns.Size = new System.Drawing.Size(219, 275);
            this.gridColumns.TabIndex = 0;
            this.gridColumns.SelectionChanged += new System.EventHandler(this.OnCurrentColumnChanged);
            this.gridColumns.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEndEdit);
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column2.HeaderText = "Column";
            this.Column2.MinimumWidth = 6;
            this.Column2.Name = "Name";
            // 
            // tbCodePage
            // 
            this.tbCodePage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCodePage.Location = new System.Drawing.Point(116, 162);
            this.tbCodePage.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.tbCodePage.Name = "tbCodePage";
            this.tbCodePage.Size = new System.Drawing.Size(101, 22);
            this.tbCodePage.TabIndex = 12;
            this.tbCodePage.ValueChanged += new System.EventHandler(this.TbCodePageValueChanged);
            // 
            // tbScale
            // 
            this.tbScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbScale.Location = new System.Drawing.Point(116, 132);
            this.tbScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.tbScale.Name = "tbScale";
            this.tbScale.Size = new System.Drawing.Size(101, 22);
            this.tbScale.TabIndex = 11;
            this.tbScale.ValueChanged += new System.EventHandler(this.TbScaleValueChanged);
            // 
            // tbPrecision
            // 
            this.tbPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPrecision.Location = new System.Drawing.Point(116, 101);
            this.tbPrecision.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.tbPrecision.Name = "tbPrecision";
            this.tbPrecision.Size = new System.Drawing.Size(101, 22);
            this.tbPrecision.TabIndex = 10;
            this.tbPrecision.ValueChanged += new System.EventHandler(this.TbPrecisionValueChanged);
            // 
            // tbLength
            // 
            this.tbLength.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbLength.Location = new System.Drawing.Point(116, 70);
            this.tbLength.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.tbLength.Name = "tbLength";
            this.tbLength.Size = new System.Drawing.Size(101, 22);
            this.tbLength.TabIndex = 9;
            this.tbLength.ValueChanged += new System.EventHandler(this.TbLengthValueChanged);
            // 
            // cbDataTypes
            // 
            this.cbDataTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataTypes.DataSource = JavaScript.Component.JavaScriptDerivedColumnsPlus.DataTypeItems;
            this.cbDataTypes.FormattingEnabled = true;
            this.cbDataTypes.Location = new System.Drawing.Point(116, 38);
            this.cbDataTypes.Name = "cbDataTypes";
            this.cbDataTypes.Size = new System.Drawing.Size(101, 24);
            this.cbDataTypes.TabIndex = 7;
            this.cbDataTypes.SelectedIndexChanged += new System.EventHandler(this.OnTypeSelected);
            // 
            // cbColumns
            // 
            this.cbColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbColumns.FormattingEnabled = true;
            this.cbColumns.Location = new System.Drawing.Point(116, 7);
            this.cbColumns.Name = "cbColumns";
            this.cbColumns.Size = new System.Drawing.Size(101, 24);
            this.cbColumns.TabIndex = 6;
            this.cbColumns.SelectedIndexChanged += new System.EventHandler(this.OnColumnSelected);
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 104);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(66, 17);
            this.label9.TabIndex = 5;
            this.label9.Text = "Precision";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 135);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 17);
            this.label7.TabIndex = 4;
            this.label7.Text = "Scale";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 165);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 17);
            this.label5.TabIndex = 3;
            this.label5.Text = "Code Page";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 73);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 17);
            this.label4.TabIndex = 2;
            this.label4.Text = "Length";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "Data Type";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "Copy From Input";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Column";
            this.dataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Visible = false;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewTextBoxColumn2.HeaderText = "Column";
            this.dataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.ToolTipText = "Copy From Input";
            // 
            // scriptControl1
            // 
            this.scriptControl1.ColumnDataType = null;
            this.scriptControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scriptControl1.Input = null;
            this.scriptControl1.Location = new System.Drawing.Point(0, 0);
            this.scriptControl1.Mode = null;
            this.scriptControl1.Name = "scriptControl1";
            this.scriptControl1.Size = new System.Drawing.Size(683, 526);
            this.scriptControl1.TabIndex = 0;
            this.scriptControl1.TaskHost = null;
            this.scriptControl1.VirtualColumns = null;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.splitContainer2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(1);
            this.panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // JavaScriptDerivedColumnsPlus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Name = "JavaScriptDerivedColumnsPlus";
            this.Size = new System.Drawing.Size(912, 528);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbCodePage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPrecision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLength)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private DataGridView gridColumns;
        private Button btnRemove;
        private Button btnAdd;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private Label label9;
        private Label label7;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private ComboBox cbDataTypes;
        /// <summary>
        /// Holds the entries built by FillColumnDataTypes; index 0 means the column has no source.
        /// </summary>
        private ComboBox cbColumns;
        private NumericUpDown tbLength;
        private NumericUpDown tbPrecision;
        private NumericUpDown tbScale;
        private NumericUpDown tbCodePage;
        /// <summary>
        /// The grid's only column. Its Name is "Name", which OnAddClicked uses to look up cells
        /// with gridColumns["Name", rowIndex].
        /// </summary>
        private DataGridViewTextBoxColumn Column2;
        private JavaScriptEditor scriptControl1;
        private Panel panel2;
    }
}
