/*
 * A designer control for editing derived columns: each column is a Jurassic script object in the
 * _derivedColumns array, shown as one grid row at the same index. The constructor takes the array
 * from the parameter storage or starts an empty one, and wires the expression editor so its
 * property changes land on the current row. LoadDerivedColumns fills the input list and the
 * editor, and RefreshData rebuilds the grid from an array. The host reads the results through
 * ValidateExpressions and GetDerivedColumnsScript, which turns the array into script text, and
 * ValidateColumns tells it whenever an edit may need fresh validation.
 */
using WelreRio.SqlServer.SSIS;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace JavaScript.Component
{
    public partial class JavaScriptDerivedColumnsPlus : UserControl
    {
        /// <summary>
        /// Names of the DataType values offered in the type list. The type handler parses the
        /// selected name back with Enum.Parse, so each entry must stay an exact enum name.
        /// </summary>
        static string[] _TypeChoices =
        {
            DataType.DT_BOOL.ToString(),
            DataType.DT_BYTES.ToString(),
            DataType.DT_CY.ToString(),
            DataType.DT_DATE.ToString(),
            DataType.DT_DBDATE.ToString(),
            DataType.DT_DBTIME.ToString(),
            DataType.DT_DBTIME2.ToString(),
            DataType.DT_DBTIMESTAMP.ToString(),
            DataType.DT_DBTIMESTAMP2.ToString(),
            DataType.DT_DBTIMESTAMPOFFSET.ToString(),
            DataType.DT_DECIMAL.ToString(),
            DataType.DT_FILETIME.ToString(),
            DataType.DT_GUID.ToString(),
            DataType.DT_I1.ToString(),
            DataType.DT_I2.ToString(),
            DataType.DT_I4.ToString(),
            DataType.DT_I8.ToString(),
            DataType.DT_IMAGE.ToString(),
            DataType.DT_NTEXT.ToString(),
            DataType.DT_NUMERIC.ToString(),
            DataType.DT_R4.ToString(),
            DataType.DT_R8.ToString(),
            DataType.DT_STR.ToString(),
            DataType.DT_TEXT.ToString(),
            DataType.DT_UI1.ToString(),
            DataType.DT_UI2.ToString(),
            DataType.DT_UI4.ToString(),
            DataType.DT_UI8.ToString(),
            DataType.DT_WSTR.ToString(),
        };

        /// <summary>
        /// Script array of column objects. Its order must match the grid row order, since handlers
        /// use a row index as the array index.
        /// </summary>
        ArrayInstance _derivedColumns;
        JavaScriptParametersComponentStorage _paramStorage;
        IDTSInput100 _componentInput;
        Microsoft.SqlServer.Dts.Runtime.TaskHost _taskHost;
        /// <summary>
        /// Set while code fills or changes controls itself; the change handlers return when it is
        /// set, so displayed values are not written back.
        /// </summary>
        bool _initializing = false;
        /// <summary>
        /// Backing delegate for ValidateColumns; every raiser invokes it with null event args.
        /// </summary>
        EventHandler _validateColumns;

        /// <summary>
        /// Raised when any data is changed in the UI that should cause validation of the columns.
        /// </summary>
        public event EventHandler ValidateColumns
        {
            // Adds the handler without a lock: it combines with the delegate last read and
            // publishes only if no other thread changed the field in the meantime, otherwise it
            // retries with the newer value.
            add
            {
                EventHandler handler = _validateColumns;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler combined = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _validateColumns, combined, assumed);
                } while (handler != assumed);
            }
            // Same retry loop as add, removing the handler instead of combining it.
            remove
            {
                EventHandler handler = _validateColumns;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler removed = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _validateColumns, removed, assumed);
                } while (handler != assumed);
            }
        }

        public JavaScriptDerivedColumnsPlus(JavaScriptParametersComponentStorage paramStorage, Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, IDTSInput100 input)
        {
            InitializeComponent();

            _paramStorage = paramStorage;
            _taskHost = taskHost;
            _componentInput = input;

            ScriptEngine engine = _paramStorage.ExecutionHelper.Engine;
            _derivedColumns = JavaScriptComponentStorage.GetDerivedColumns(_paramStorage);
            // A null result means no stored columns, so an empty array from the same engine is
            // used.
            if (_derivedColumns == null)
                _derivedColumns = engine.Array.Construct();

            _jsEditor.TaskHost = taskHost;
            _jsEditor.ParamsStorage = paramStorage;
            _jsEditor.Mode = JavaScriptConst.DerivedColumnExpression;
            // Editor changes are applied to the grid's current row, so a current cell must exist
            // when they arrive.
            _jsEditor.PropertyChanged += delegate (object sender, JavaScriptEditor.PropertyChangedEventArgs e)
            {
                if (e.Property == JavaScriptConst.DerivedColumnDataType)
                {
                    // A type proposed by the editor is taken only while the type list is enabled,
                    // which means output columns only; linked columns keep their input's type. The
                    // current expression text is stored along with it.
                    if (_data_type.Enabled)
                    {
                        _data_type.SelectedItem = e.Value;
                        SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnDataType, TypeUtilities.WrapClrValues(engine, Enum.Parse(typeof(DataType), e.Value)));
                        SetColumnData(_columns.CurrentCell.RowIndex, JavaScriptConst.DerivedColumnExpression, _jsEditor.Text);
                        _validateColumns?.Invoke(this, null);
                    }
                }
                else
                {
                    // Any other property is stored under the name the editor reports.
                    SetColumnData(_columns.CurrentCell.RowIndex, e.Property, e.Value);
                    _validateColumns?.Invoke(this, null);
                }
            };
        }

        /// <summary>
        /// Loads the derived columns on the control.
        /// </summary>
        public void LoadDerivedColumns()
        {
            // GetVirtualColumnListItems rebinds the input list, which raises its change handler;
            // the flag keeps that handler from touching a row.
            _initializing = true;

            _jsEditor.VirtualColumns = GetVirtualColumnListItems();
            _jsEditor.Input = _componentInput;
            _jsEditor.LoadControlData();

            _initializing = false;
        }

        /// <summary>
        /// Reloads the derived columns on the control due to reinitialization.
        /// </summary>
        /// <param name="parameterStorage"></param>
        /// <param name="newColumnsArray"></param>
        public void RefreshData(JavaScriptParametersComponentStorage parameterStorage, ArrayInstance newColumnsArray)
        {
            // Rebuilds the grid with one row per array entry, each filled by UpdateColumnCell; a
            // null array keeps the current one. Adding the first row makes the grid pick a current
            // cell, and the flag stops SelectionChanged from acting while rows are still being
            // added. The current row is then shown once at the end with didinit true, leaving the
            // editor caret where it is.
            _initializing = true;

            _paramStorage = parameterStorage;
            if (newColumnsArray != null)
                _derivedColumns = newColumnsArray;

            _jsEditor.ParamsStorage = _paramStorage;
            _jsEditor.Refresh();

            _columns.Rows.Clear();

            for (int i = 0; i < _derivedColumns.Length; i++)
            {
                ObjectInstance column = _derivedColumns[i] as ObjectInstance;
                _columns.Rows.Add();

                DataGridViewCell cell = _columns.Rows[i].Cells[0];
                UpdateColumnCell(column, cell);
            }

            // No current cell means the array is empty, so the panel is cleared and locked and
            // Remove is disabled.
            if (_columns.CurrentCell == null)
            {
                UpdateUI_NoData();
                btnRemoveColumn.Enabled = false;
            }
            else
            {
                UpdateUI_Data(true);
                UpdateUI_SelectColumn(_columns.CurrentCell.RowIndex, true);
            }

            _initializing = false;
        }

        /// <summary>
        /// Returns a list of error messages, one for each derived column whose
        /// expression could not be evaluated. Columns without errors add no entry.
        /// </summary>
        /// <returns></returns>
        public List<string> ValidateExpressions()
        {
            // Each object with a string name and a non-blank expression is evaluated once, and
            // expressions that match FilterFunctionRegEx are skipped. Three kinds of error are
            // reported: parameters that cannot be built, an expression that throws, and errors the
            // evaluation writes to the errors array, which are joined with single spaces, so [a,
            // b] gives "a b". Entries that are not objects or have no string name are passed over
            // silently.
            List<string> validationInfo = new List<string>();

            // One params object is created here and passed to every column's evaluation.
            ObjectInstance paramsObj = _paramStorage.ExecutionHelper.Engine.Object.Construct();

            for (int i = 0; i < _derivedColumns.Length; i++)
            {
                ObjectInstance column = _derivedColumns[i] as ObjectInstance;

                if (column != null)
                {
                    string colName = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnName]) as string;

                    if (colName != null)
                    {
                        string expression = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnExpression]) as string;

                        if (!string.IsNullOrWhiteSpace(expression))
                        {
                            if (System.Text.RegularExpressions.Regex.Match(expression, JavaScriptConst.FilterFunctionRegEx).Success)
                                continue;

                            try
                            {
                                // Calculate the parameters needed for the expression to run
                                IDictionary<string, object> parameters = (IDictionary<string, object>)JavaScriptEditor.GetExpressionEvalParameters(paramsObj, expression,_taskHost.Variables);
                                try
                                {
                                    // Run the expression
                                    var errors = _paramStorage.ExecutionHelper.Engine.Array.Construct();
                                    JavaScriptEditor.EvaluateExpression(expression, parameters, paramsObj, errors);
                                    if (errors.Length > 0)
                                    {
                                        string errorsStr = string.Empty;
                                        foreach (var e in errors.ElementValues)
                                        {
                                            if (errorsStr.Length > 0)
                                                errorsStr += " ";
                                            errorsStr += TypeUtilities.UnwrapClrValues(e);
                                        }

                                        validationInfo.Add(string.Format(Res.DerivedColumnComponent.ErrorExpressionVariables_2P, colName, errorsStr));
                                    }
                                }
                                catch (Exception argEx)
                                {
                                    validationInfo.Add(string.Format(Res.DerivedColumnComponent.ErrorExpressionExecute_2P, colName, argEx.Message));
                                }
                            }
                            catch (Exception ex)
                            {
                                validationInfo.Add(string.Format(Res.DerivedColumnComponent.ErrorExpressionParameters_2P, colName, ex.Message));
                            }
                        }
                    }
                }
            }

            return validationInfo;
        }

        /// <summary>
        /// Generates the derived columns script to be used to transform the data.
        /// </summary>
        /// <returns></returns>
        public string GetDerivedColumnsScript()
        {
            // Writes an assignment of an array literal to ColumnsArrayFullName, with one object
            // literal per column object; entries that are not objects are skipped without leaving
            // a gap. Name, input column and expression pass through JSON.stringify and
            // AdjustJsonString and are wrapped in single quotes, and the type is written by enum
            // name. With no columns, the result is the name followed by = [];
            StringBuilder sb = new StringBuilder();
            sb.Append(JavaScriptConst.ColumnsArrayFullName);
            sb.Append(" = [");

            bool firstCol = true;

            for (int i = 0; i < _derivedColumns.Length; i++)
            {
                ObjectInstance column = _derivedColumns[i] as ObjectInstance;

                if (column != null)
                {
                    // The first entry starts on a new line and later ones follow a comma and a
                    // newline, so no comma trails the last entry.
                    if (firstCol)
                    {
                        sb.AppendLine();
                        firstCol = false;
                    }
                    else
                        sb.AppendLine(",");

                    sb.Append("    { ");

                    // Name part
                    string name = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnName]) as string;

                    // If Stringify gives no string, the "\"\"" fallback yields an empty name
                    // instead.
                    sb.AppendFormat("{0}: '{1}', ", JavaScriptConst.DerivedColumnName, AdjustJsonString(JSONObject.Stringify(_derivedColumns.Engine, name, null, null) as string ?? "\"\""));

                    // Input column part
                    string inputCol = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnOriginalColumn]) as string;
                    // The input-column key is written only for columns linked to an input.
                    if (inputCol != null)
                        sb.AppendFormat("{0}: '{1}', ", JavaScriptConst.DerivedColumnOriginalColumn, AdjustJsonString(JSONObject.Stringify(_derivedColumns.Engine, inputCol, null, null) as string));

                    // Data type part
                    sb.AppendFormat("{0}: '{1}', ", JavaScriptConst.DerivedColumnDataType, GetDataType(column));

                    // Expression part
                    string expression = TypeUtilities.UnwrapClrValues(column[JavaScriptConst.DerivedColumnExpression]) as string;

                    // Each property, including the last, is followed by a comma, which script
                    // object literals allow.
                    string stFormat = "{0}: '{1}', ";
                    sb.AppendFormat(stFormat, JavaScriptConst.DerivedColumnExpression, AdjustJsonString(JSONObject.Stringify(_derivedColumns.Engine, expression, null, null) as string ?? "\"\""));

                    int dataLength = GetLength(column);
                    // Sizes are written only when positive and the code page only when non-zero,
                    // so values stored as unset are left out.
                    if (dataLength > 0)
                        sb.AppendFormat(stFormat, JavaScriptConst.DerivedColumnLength, dataLength);

                    int precision = GetPrecision(column);
                    if (precision > 0)
                        sb.AppendFormat(stFormat, JavaScriptConst.DerivedColumnPrecision, precision);

                    int scale = GetScale(column);
                    if (scale > 0)
                        sb.AppendFormat(stFormat, JavaScriptConst.DerivedColumnScale, scale);

                    int codePage = GetCodePage(column);
                    if (codePage != 0)
                        sb.AppendFormat(stFormat, JavaScriptConst.DerivedColumnCodePage, codePage);

                    sb.Append(" }");
                }
            }

            sb.Append("];");

            return sb.ToString();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Scales the grid's row height by the display DPI factor, rounding up, so 24 at a
            // factor of 1.25 becomes 30.
            float scale = HighDpiHelper.GetDpiScale(this);
            _columns.RowTemplate.Height = (int)Math.Ceiling(_columns.RowTemplate.Height * scale);
        }
    }
}
