/*
 * Conditional split transform whose case conditions are read at run time from a package variable.
 * Setup reads one expression per case output, checks that their count equals the output count
 * minus two, and writes each expression into the outputs in collection order. While writing the
 * derived expression, dynamic column names are replaced by column-ID references, and each
 * referenced column is brought into the input. Restore puts Consts.DefaultCaseExpr back on every
 * output and removes the dynamic input columns. AddColumn and SetColumnType do nothing here,
 * because columns enter the input only through RemapCaseExpr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicCondSplit : DynamicTransformComponent
        {
            /// <summary>
            /// Component clsid
            /// </summary>
            public const string Clsid = "{7A2B9683-FF48-4927-8B2B-72B6A6AF92C1}";

            public DynamicCondSplit(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Returns at once when there are no dynamic columns, leaving the configured
            /// expressions untouched.
            /// </summary>
            public override void Setup()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                RemoveThunk();

                string[] outputNames = ResolveOutputs();
                // For example, five outputs require exactly three expressions. Empty entries count
                // toward this total even though ApplyCaseExpresions skips them.
                if (outputNames.Length != ComponentMetaData.OutputCollection.Count - 2)
                    throw new ApplicationException(
                        String.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.OutsExprVariable,
                            ComponentMetaData.OutputCollection.Count - 2, outputNames.Length));

                ApplyCaseExpresions(outputNames);
            }

            /// <summary>
            /// Returns false because this component never adds a temporary column.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                ListColumns dynCols = GetDynamicColumns();
                if (dynCols.Count == 0)
                    return;

                // The array holds one default expression per output. Outputs that reject the case
                // property do not use up an entry, so the loop ends with the output collection.
                string[] outputNames = new string[ComponentMetaData.OutputCollection.Count];
                int len = outputNames.Length;
                for (int i = 0; i < len; i++)
                    outputNames[i] = DataFlowTaskPlus.Consts.DefaultCaseExpr;
                ApplyCaseExpresions(outputNames);

                IDTSInput100 input = GetInput();
                // Runs backwards because removing by ID shifts the positions of later columns.
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputCol = input.InputColumnCollection[i];
                    if (dynCols.Exists(inputCol.Name))
                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                }
            }

            public override void SetColumnType(string col, DataType type, int length, int precision, int scale, int codepage)
            {
            }

            public override void AddColumn(string col)
            {
            }

            /// <summary>
            /// Removes only the input column. This transform adds no output columns of its own.
            /// </summary>
            public override void RemoveColumn(string col)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputCol = input.InputColumnCollection[col];
                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }

            private string[] ResolveOutputs()
            {
                ArrayList outputs = new ArrayList();

                // The component property holds a variable name, and the list of outputs is read
                // from that variable's value.
                string variableName = (string) GetProperty(Consts.OutsExprVariable);
                object val = GetVariable(variableName);
                if (val is String)
                {
                    // Regex.Unescape turns escape sequences typed in the text, such as a literal
                    // backslash-n, into real characters before the split. StringSplitOptions.None
                    // keeps empty entries, so "a\nb\n" yields "a", "b" and an empty string.
                    outputs = new ArrayList(System.Text.RegularExpressions.Regex.Unescape((String) val).Split(new string[] {"\n"}, StringSplitOptions.None));
                }
                else if (val is ICollection)
                {
                    // Elements are copied as they are. The final ToArray(typeof(string)) needs
                    // every element to be a string.
                    outputs = new ArrayList((ICollection) val);
                }
                else if (val is IEnumerable)
                {
                    foreach (string output in (IEnumerable) val)
                        outputs.Add(output);
                }
                else if (val is Recordset)
                {
                    // Reads the first field of each row as text and leaves the recordset at EOF.
                    Recordset rs = (Recordset) val;
                    while (!rs.EOF)
                    {
                        outputs.Add(((String) rs.Fields[0].Value.ToString()));
                        rs.MoveNext();
                    }
                }
                else if (val is DataSet)
                {
                    // Only the first table and its first column are read, one expression per row.
                    DataTable dt = ((DataSet) val).Tables[0];
                    int rowCount = dt.Rows.Count;
                    for (int i = 0; i < rowCount; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        outputs.Add(dr[0].ToString());
                    }
                }
                else
                {
                    // Any other value, including null, is rejected. The message shows the value's
                    // text, or Consts.Undefined for null.
                    throw new ApplicationException(
                        String.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.OutsExprVariable, DataFlowTaskPlus.Consts.Type, val != null ? val.ToString() : DataFlowTaskPlus.Consts.Undefined));
                }

                return (string[]) outputs.ToArray(typeof (string));
            }

            /// <summary>
            /// Each dynamic column whose name appears as a whole token is brought into the input
            /// and replaced by its ID reference. For example, with column Id whose ID is 42, "Id
            /// &gt; 5" is rewritten with DynamicColumn_1P formatted with 42, while "OrderId &gt; 5"
            /// is left alone.
            /// </summary>
            private string RemapCaseExpr(string expr)
            {
                string mappedExpr = expr;

                ListColumns dynCols = GetDynamicColumns();
                foreach (IDTSOutputColumn100 col in dynCols)
                {
                    System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(
                        String.Format(Consts.ColumnRE_1P, col.Name));
                    if (!re.IsMatch(mappedExpr))
                        continue;

                    UseDynamicColumn(col);

                    string mappedCol = String.Format(DataFlowTaskPlus.Consts.DynamicColumn_1P, col.ID);

                    // The InputSchemaIndex form of the name is replaced literally first. Only if
                    // that changes nothing is the bare name replaced through the regex.
                    string tmpMappedExpr = mappedExpr.Replace(String.Format(DataFlowTaskPlus.Consts.InputSchemaIndex_1P, col.Name), mappedCol);
                    if (mappedExpr != tmpMappedExpr)
                        mappedExpr = tmpMappedExpr;
                    else
                        mappedExpr = re.Replace(mappedExpr, mappedCol);
                }

                return mappedExpr;
            }

            /// <summary>
            /// Walks the outputs in collection order and keeps a separate index i into the
            /// expressions. An empty expression uses up both its entry and the current output.
            /// </summary>
            private void ApplyCaseExpresions(string[] expressions)
            {
                int i = 0;
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (i == expressions.Length)
                        break;

                    string expr = expressions[i];

                    if (String.IsNullOrEmpty(expr))
                    {
                        i++;
                        continue;
                    }

                    bool ok = true;
                    // An output without a case expression property throws here. That output is
                    // then passed over without advancing i, so the same expression goes to the
                    // next output.
                    try
                    {
                        output.CustomPropertyCollection[DataFlowTaskPlus.Consts.CaseExpr].Value = expr;
                    }
                    catch
                    {
                        ok = false;
                    }

                    if (ok)
                    {
                        // CaseOrder takes the expression's index, so evaluation order follows the
                        // order of the variable's list.
                        output.CustomPropertyCollection[DataFlowTaskPlus.Consts.CaseOrder].Value = i;
                        output.CustomPropertyCollection[DataFlowTaskPlus.Consts.DerivedExpr].Value = RemapCaseExpr(expr);
                        i++;
                    }
                }
            }

            internal static class Consts
            {
                /// <summary>
                /// Name of the component property that names the variable.
                /// </summary>
                public const string OutsExprVariable = "OutputsExpressionVariable";
                /// <summary>
                /// The name must not be preceded or followed by a word character or a colon,
                /// so "Id" does not match inside "OrderId" or a qualified name.
                /// </summary>
                public const string ColumnRE_1P = @"(?<![\w:]){0}(?![\w:])";
            }
        }
    }
}
