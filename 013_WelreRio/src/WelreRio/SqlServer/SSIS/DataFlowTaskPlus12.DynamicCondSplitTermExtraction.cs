/*
 * Wires dynamic columns into four SSIS data flow transforms (aggregate, conditional split, term
 * extraction, fuzzy lookup) at run time, and takes them out again afterwards. Each class derives
 * from DynamicTransformComponent and overrides the same hooks. Setup does nothing when no dynamic
 * columns are registered; otherwise it clears any placeholder column and then builds input, output
 * or property metadata from settings held in package variables. Restore undoes that work, and
 * AddColumn/RemoveColumn handle one column at a time. SetupThunk adds a "THUNK_COLUMN" placeholder
 * when the input has no columns, except in the conditional split, which never adds one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml;

using ADODB;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus12 : IDataFlowTaskPlus
    {
        internal partial class DynamicAggregate : DynamicTransformComponent
        {
            /// <summary>
            /// Key names used by the aggregate. The keys from ConfigAggType onward are also written
            /// as custom property names on every output column that _AddOutputCol creates.
            /// </summary>
            internal static class Consts
            {
                public const string AggConfigVariable = "AggregateConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";
                public const string ConfigOutput = "Output";
                public const string ConfigAggType = "AggregationType";
                public const string ConfigIsBig = "IsBig";
                public const string ConfigAggCompFlags = "AggregationComparisonFlags";
                public const string ConfigCountDistinctScale = "CountDistinctScale";
                public const string ConfigCountDistinctKeys = "CountDistinctKeys";
            }

            /// <summary>
            /// For each dynamic column, finds every configuration entry whose InputColumn matches
            /// the column name, ignoring case, and adds one output column per match. One input can
            /// therefore feed several aggregates: two entries for "Amount" (Sum and Maximum) give
            /// two output columns. A dynamic column that has no matching entry is not used at all.
            /// </summary>
            public override void Setup()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;
                
                // Remove THUNK column if any
                RemoveThunk();

                // Retrieve component configurations from hashtable
                Hashtable[] configs = GetConfiguration<Hashtable[]>(DynamicAggregate.Consts.AggConfigVariable);

                // Get component dynamic column collection
                IDTSInput100 input = GetInput();

                // Add columns
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    // Array.FindAll returns an empty array rather than null when nothing matches,
                    // so the inner loop below simply does not run.
                    Hashtable[] colConfigs = Array.FindAll(configs, delegate(Hashtable item)
                    {
                        // Every configuration entry must carry an InputColumn string; a missing
                        // key gives null here, and Equals then throws.
                        string colName = (string)item[DynamicAggregate.Consts.ConfigInputCol];
                        return colName.Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    foreach (Hashtable colConfig in colConfigs)
                    {
                        // UseDynamicColumn runs once per matching entry, so a column with two
                        // aggregates is passed to it twice.
                        UseDynamicColumn(dynamicCol);

                        _AddOutputCol(colConfig);
                    }
                }
            }

            /// <summary>
            /// Returns true only when it had to add the placeholder column because the input had no
            /// columns.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkNeeded = false;

                // Call base
                base.SetupThunk();

                IDTSInput100 input = GetInput();

                // PackageStart should add input and output columns is there are none
                if (input.InputColumnCollection.Count == 0)
                {
                    // Do not fire AddColumn events or it will cause SetColumnType errors
                    thunkNeeded = true;
                    // Goes through this class's AddColumn override, which puts a Count column on
                    // every output that has no columns yet.
                    AddColumn("THUNK_COLUMN");
                }

                return thunkNeeded;
            }

            /// <summary>
            /// Removes only the input columns whose names are in the dynamic list. It calls
            /// RemoveColumn so the linked aggregate outputs are dropped too.
            /// </summary>
            protected override void Restore()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Get component dynamic column collection
                IDTSInput100 input = GetInput();

                // Remove columns
                int columnCount = input.InputColumnCollection.Count;
                // Walks backwards because each removal shifts the indices of the columns that
                // follow it.
                for (int i = columnCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[i];

                    if (!dynamicColumns.Exists(column.Name))
                        continue;

                    RemoveColumn(column.Name);
                }
            }

            public override void SetColumnType(string column, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // don't do anything since Aggregate does transformations in compile time
            }

            /// <summary>
            /// Adds a default Count aggregate for the column to each output that is still empty.
            /// Outputs that already have columns are left alone.
            /// </summary>
            public override void AddColumn(string colName)
            {
                // Get column pointer
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(colName);

                // Use column
                UseDynamicColumn(dynamicColumn);

                // Prepare new pin configuration
                Hashtable config = new Hashtable();
                config[Consts.ConfigInputCol] = colName;
                // Count makes _AddOutputCol type the new output column as DT_UI8.
                config[Consts.ConfigAggType] = (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Count;

                // Add a new column denoted by the configuration hashtable to each output without columns
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // Skip outputs which already have columns
                    if (output.OutputColumnCollection.Count != 0)
                        continue;

                    // The same hashtable is reused for every output, with only Output overwritten.
                    // This works because _AddOutputCol reads the values at once and does not keep
                    // the table.
                    config[Consts.ConfigOutput] = output.Name;

                    // Call here interanly
                    this._AddOutputCol(config);
                }
            }

            /// <summary>
            /// Removes, from each output, the first output column whose AggregationColumnId equals
            /// the input column's LineageID, and then removes the input column itself.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Process all inputs
                IDTSInput100 input = GetInput();

                // Get input part of the output column
                IDTSInputColumn100 inputCol = input.InputColumnCollection[colName];

                // Cruise all outputs
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    foreach (IDTSOutputColumn100 col in output.OutputColumnCollection)
                    {
                        // Expects every output column to carry AggregationColumnId, which
                        // _AddOutputCol sets.
                        int lineageId = (int)col.CustomPropertyCollection["AggregationColumnId"].Value;

                        if (lineageId == inputCol.LineageID)
                        {
                            output.OutputColumnCollection.RemoveObjectByID(col.ID);
                            // The break ends the foreach right after the collection changes. As a
                            // result, at most one column is removed per output on each call.
                            break;
                        }
                    }
                }

                // Remove input column
                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }

            /// <summary>
            /// Looks up the input column and the output by the names in config and creates an
            /// output column named after the input. It records the aggregation properties and
            /// derives the data type from the aggregation type. It then registers the column in
            /// DynamicColumns under the output's ID and raises the column-added event.
            /// </summary>
            private IDTSOutputColumn100 _AddOutputCol(Hashtable config)
            {
                // Get input
                IDTSInput100 input = GetInput();

                // Get input column configuration from hash table
                IDTSInputColumn100 inputCol = input.InputColumnCollection[GetConfiguration<string>(
                    config, Consts.ConfigInputCol)];

                // Get output
                IDTSOutput100 output = ComponentMetaData.OutputCollection[GetConfiguration<string>(
                    config, Consts.ConfigOutput)];

                // Create output column
                IDTSOutputColumn100 outputCol = output.OutputColumnCollection.New();
                // The output column takes the input column's name, so two aggregates of one input
                // on the same output share a name.
                outputCol.Name = inputCol.Name;

                // Add custom properties
                IDTSCustomProperty100 prop = null;

                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = "AggregationColumnId";
                // This lineage link is the only thing RemoveColumn uses to find the output column
                // later.
                prop.Value = inputCol.LineageID;

                // Convert.ToInt32 accepts a boxed int, as AddColumn stores, or a numeric string
                // from external configuration.
                int aggType = Convert.ToInt32(GetConfiguration<object>(config, Consts.ConfigAggType));

                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = Consts.ConfigAggType;
                prop.Value = aggType;

                // Restore metadata
                switch (aggType)
                {
                    // GroupBy, Maximum and Minimum return values of the input type, so the output
                    // copies type, length, precision, scale and code page.
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.GroupBy:
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Maximum:
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Minimum:
                        outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                            inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                        break;
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.CountDistinct:
                        // Count distinct is typed as a 4-byte unsigned integer whatever the input
                        // type is.
                        outputCol.SetDataTypeProperties(DataType.DT_UI4, 0, 0, 0, 0);
                        break;
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Count:
                        // Count is typed as an 8-byte unsigned integer whatever the input type is.
                        outputCol.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
                        break;
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Sum:
                        // Sum widens small integers so totals have room to grow: DT_I1, DT_I2 and
                        // DT_I4 become DT_I8, and DT_UI1, DT_UI2 and DT_UI4 become DT_UI8. For
                        // example, a DT_I2 input gives a DT_I8 sum. Every other type, such as
                        // DT_R8 or DT_NUMERIC, keeps the input's metadata.
                        switch (inputCol.DataType)
                        {
                            case DataType.DT_I2:
                            case DataType.DT_I4:
                            case DataType.DT_I1:
                                outputCol.SetDataTypeProperties(DataType.DT_I8, 0, 0, 0, 0);
                                break;
                            case DataType.DT_UI1:
                            case DataType.DT_UI2:
                            case DataType.DT_UI4:
                                outputCol.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
                                break;
                            default:
                                outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                                    inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                                break;
                        }
                        break;
                    case (int)DataFlowTaskPlus12.DynamicAggregate.AggregationType.Average:
                        // Average keeps exact decimal types (numeric, decimal, currency) as they
                        // are. Every other type, for example DT_I4, becomes DT_R8.
                        if (inputCol.DataType == DataType.DT_NUMERIC ||
                            inputCol.DataType == DataType.DT_DECIMAL ||
                            inputCol.DataType == DataType.DT_CY
                            )
                        {
                            outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                                inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                        }
                        else
                        {
							outputCol.SetDataTypeProperties(DataType.DT_R8, 0, 0, 0, 0);
                        }
                        break;
                    default:
                        // Any aggregation number outside the cases above stops setup with an
                        // exception.
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, aggType));
                }

                // IsBig defaults to 1 when the configuration omits it.
                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = Consts.ConfigIsBig;
                prop.Value = 1;
                if (config.Contains(Consts.ConfigIsBig))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigIsBig]);

                // The comparison flags default to 0 when the configuration omits them.
                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = Consts.ConfigAggCompFlags;
                prop.Value = 0;
                if (config.Contains(Consts.ConfigAggCompFlags))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigAggCompFlags]);

                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = Consts.ConfigCountDistinctScale;
                // 0U stores the value as UInt32. The configured value is converted to UInt32 as
                // well, so the property type is the same either way.
                prop.Value = 0U;
                if (config.Contains(Consts.ConfigCountDistinctScale))
                    prop.Value = Convert.ToUInt32(config[Consts.ConfigCountDistinctScale]);

                prop = outputCol.CustomPropertyCollection.New();
                prop.Name = Consts.ConfigCountDistinctKeys;
                prop.Value = 0U;
                if (config.Contains(Consts.ConfigCountDistinctKeys))
                    prop.Value = Convert.ToUInt32(config[Consts.ConfigCountDistinctKeys]);

                // Register dynamic column
                DynamicComponent.ListColumns outList = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (outList == null)
                {
                    outList = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outList;
                }
                outList.Add(outputCol);

                // Fire column added event
                OnColumnAdded(false, outputCol.Name);

                // Done
                return outputCol;
            }
        }

        /// <summary>
        /// Drives a conditional split whose output expressions come from a package variable. Column
        /// names in those expressions are rewritten to the #ID form of the dynamic columns.
        /// </summary>
        internal class DynamicCondSplit : DynamicTransformComponent
        {
            public const string Clsid = "{6FA01478-82BB-40D8-B16F-690406F18AEE}";

            internal static class Consts
            {
                public const string OutsExprVariable = "OutputsExpressionVariable";
                /// <summary>
                /// Template that matches a column name not preceded or followed by a word character
                /// or a colon. For the name Amount it matches in "Amount &gt; 5" and "[Amount] &gt;
                /// 5", but not in "TotalAmount" or "User::Amount". The name is inserted into the
                /// pattern unescaped.
                /// </summary>
                public const string ColumnRE_1P = @"(?<![\w:]){0}(?![\w:])";
            }

            public DynamicCondSplit(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, 
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// The variable must supply one expression for each output apart from two. For example,
            /// 5 outputs require exactly 3 expressions; any other count throws.
            /// </summary>
            public override void Setup()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;
                
                // Remove THUNK column if any
                RemoveThunk();

                // Retrieve output expressions
                string[] expressions = _GetExpressions();
                if (expressions.Length != ComponentMetaData.OutputCollection.Count - 2)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, Consts.OutsExprVariable, ComponentMetaData.OutputCollection.Count - 2, expressions.Length));

                // Expressions are only applied after the count check has passed.
                _SetupExpressions(expressions);
            }

            /// <summary>
            /// Adds no placeholder and always reports that none was added.
            /// </summary>
            public override bool SetupThunk()
            {
                // Conditional split is directly connected to the source
                // so there can not be situations like no columns on the input
                return false;
            }

            /// <summary>
            /// Resets the outputs to an always-true expression and then removes the dynamic input
            /// columns directly. It does not call RemoveColumn.
            /// </summary>
            protected override void Restore()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Restore expressions to themselves
                string[] expressions = new string[ComponentMetaData.OutputCollection.Count];
                // The array has one entry per output, so every output that accepts a
                // FriendlyExpression gets "1 == 1".
                for (int i = 0, j = expressions.Length; i < j; i++)
                    expressions[i] = "1 == 1";
                // Runs before the columns are removed, so no expression still uses the #ID of a
                // column that is about to disappear.
                _SetupExpressions(expressions);

                // Remove columns
                IDTSInput100 input = GetInput();
                int columnCount = input.InputColumnCollection.Count;
                // Iterates backwards so that removing a column does not shift the columns not yet
                // visited.
                for (int i = columnCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[i];

                    if (!dynamicColumns.Exists(column.Name))
                        continue;

                    input.InputColumnCollection.RemoveObjectByID(column.ID);
                }
            }

            public override void SetColumnType(string column, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // don't do anything since Conditional Split does transformations 
                // in compile time
            }

            public override void AddColumn(string colName)
            {
            }

            /// <summary>
            /// Removes only the named input column; output columns are left as they are.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Process input
                IDTSInput100 input = GetInput();

                // Get input column
                IDTSInputColumn100 column = input.InputColumnCollection[colName];

                // Remove it
                input.InputColumnCollection.RemoveObjectByID(column.ID);

                // Column removal should be forced by amends
            }

            /// <summary>
            /// Turns the variable's value into a list of expression strings. The order of the
            /// checks matters: a string is also IEnumerable, but it yields chars, which would break
            /// the string cast in that branch.
            /// </summary>
            private string[] _GetExpressions()
            {
                ArrayList expressions = new ArrayList();

                // Get expression string from variable
                string varName = GetProperty<string>(Consts.OutsExprVariable);
                object expressionList = GetVariable(varName);
                if (expressionList is string)
                {
                    // Regex.Unescape turns escape sequences such as a literal \r\n into real
                    // characters before the text is split on CRLF. For example, "A > 1\r\nB < 2"
                    // becomes two expressions. StringSplitOptions.None keeps blank lines as empty
                    // entries; these count toward Setup's check and are skipped by
                    // _SetupExpressions.
                    string[] array = Regex.Unescape((string)expressionList).Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    expressions = new ArrayList(array);
                }
                else if (expressionList is ICollection)
                {
                    // Any ICollection, such as a string array or an ArrayList, is copied as it is.
                    // Non-string elements only fail at the final ToArray cast.
                    expressions = new ArrayList((ICollection)expressionList);
                }
                else if (expressionList is IEnumerable)
                {
                    IEnumerable items = (IEnumerable)expressionList;
                    // Each item is cast to string, so a sequence with other element types throws
                    // InvalidCastException.
                    foreach (string item in items)
                        expressions.Add(item);
                }
                else if (expressionList is Recordset)
                {
                    Recordset records = (Recordset)expressionList;
                    // Reads the first field of each record from the recordset's current position
                    // until EOF, moving the cursor to the end as it goes.
                    while (!records.EOF)
                    {
                        expressions.Add(records.Fields[0].Value.ToString());
                        records.MoveNext();
                    }
                }
                else if (expressionList is DataSet)
                {
                    // Reads only the first column of the first table. A database null in a cell
                    // becomes an empty string through DBNull.ToString, and that output is then
                    // skipped.
                    DataTable tbl = ((DataSet)expressionList).Tables[0];
                    int iRows = tbl.Rows.Count;
                    for (int iRow = 0; iRow < iRows; iRow++)
                    {
                        DataRow row = tbl.Rows[iRow];
                        expressions.Add(row[0].ToString());
                    }
                }
                else
                {
                    // A null value or any other type throws; a null value is reported as "Empty".
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, Consts.OutsExprVariable, "Recordset, DataSet, IEnumerable, ICollection or String",
                        expressionList != null ? expressionList.ToString() : "Empty"));
                }

                // Return arranged in array of strings
                return (string[])expressions.ToArray(typeof(string));
            }

            /// <summary>
            /// Rewrites each dynamic column referenced in the expression into the #ID form. If the
            /// bracketed name is present, only the bracketed forms are replaced; otherwise every
            /// bare match is replaced. With a column Amount whose ID is 57, both "[Amount] &gt; 10"
            /// and "Amount &gt; 10" become "#57 &gt; 10".
            /// </summary>
            private string _GetSpecExpression(string expression)
            {
                // Result is initially the same expression
                string result = expression;

                // Correct names and ids
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    // http://msdn.microsoft.com/en-us/library/ms137731(SQL.90).aspx

                    Regex regex = new Regex(string.Format(Consts.ColumnRE_1P, dynamicCol.Name));
                    // A '[' before the name is not a word character or a colon, so bracketed
                    // references also count as a match here.
                    if (regex.IsMatch(result))
                    {
                        // Have to use [Id#], could have a variable or a column with the same name as the output...
                        UseDynamicColumn(dynamicCol);

                        string sPattern = string.Format(@"#{0}", dynamicCol.ID);
                        string replaced = result.Replace(string.Format(@"[{0}]", dynamicCol.Name), sPattern);
                        // When the bracketed form was replaced, any bare occurrences of the same
                        // name in the expression are left untouched.
                        if (result != replaced)
                        {
                            result = replaced;
                        }
                        else
                        {
                            // Only when no bracketed form was present is the bare-name match
                            // replaced.
                            result = regex.Replace(result, sPattern);
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// Assigns the expressions to the outputs in collection order and stops once the list
            /// runs out. idx is both the list position and the EvaluationOrder written.
            /// </summary>
            private void _SetupExpressions(string[] exprList)
            {
                int idx = 0;
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (idx == exprList.Length)
                        break;

                    string expr = exprList[idx];
                    // An empty entry uses up its slot and leaves this output's existing expression
                    // unchanged.
                    if (string.IsNullOrEmpty(expr))
                    {
                        idx++;
                        continue;
                    }

                    bool valid = true;
                    try
                    {
                        // Outputs that reject a FriendlyExpression are caught here.
                        output.CustomPropertyCollection["FriendlyExpression"].Value = expr;
                    }
                    catch
                    {
                        valid = false;
                    }

                    // A rejected output uses up no expression, so the same expression is tried on
                    // the next output.
                    if (valid)
                    {
                        output.CustomPropertyCollection["EvaluationOrder"].Value = idx;
                        // The friendly text is kept as written, while the Expression property gets
                        // the #ID-rewritten form.
                        output.CustomPropertyCollection["Expression"].Value = _GetSpecExpression(expr);

                        ++idx;
                    }
                }
            }
        }

        /// <summary>
        /// Points a term extraction at one dynamic column and optionally swaps the exclusion table
        /// and column taken from variables. The design-time values are saved so they can be put
        /// back.
        /// </summary>
        internal class DynamicTermExtraction : DynamicTransformComponent
        {
            public const string Clsid = "{3C705BCA-E5EC-43AD-B733-37890C7430B5}";

            /// <summary>
            /// Names of component properties that each hold the name of a package variable.
            /// </summary>
            internal static class Consts
			{
                public const string ExtractColVariable = "ExtractionColumnVariable";
                public const string ExclTableVariable = "ExclusionTableVariable";
                public const string ExclColVariable = "ExclusionColumnVariable";
            }

            /// <summary>
            /// Design-time OutTermTable value captured in Setup and written back in Restore. Until
            /// Setup has run, it is null.
            /// </summary>
            private string m_origExclTable;
            /// <summary>
            /// Design-time OutTermColumn value captured in Setup and written back in Restore. Until
            /// Setup has run, it is null.
            /// </summary>
            private string m_origExclCol;

            public DynamicTermExtraction(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, 
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props) 
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// The variable named by ExtractionColumnVariable must hold a string naming a dynamic
            /// column. That column is the only one used.
            /// </summary>
            public override void Setup()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;
                
                // Remove THUNK column if any
                RemoveThunk();

                // Get pin
                string extractionColName = (string)GetVariable(
                    GetProperty<string>(Consts.ExtractColVariable));

                // Create an input to output translation
                IDTSOutputColumn100 outCol = dynamicColumns.Get(extractionColName);
                
                // Use column
                UseDynamicColumn(outCol);

                // Preserve original table and column names
                m_origExclTable = (string)ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value;
                
                // An empty or null variable value keeps the design-time exclusion table.
                string exclTable = (string)GetVariable(GetProperty<string>(Consts.ExclTableVariable));
                if (!string.IsNullOrEmpty(exclTable))
                    ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value = exclTable;

                // The original value is saved before it is overwritten, so Restore gets the
                // design-time value back.
                m_origExclCol = (string)ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value;

                // An empty or null variable value keeps the design-time exclusion column.
                string exclCol = (string)GetVariable(GetProperty<string>(Consts.ExclColVariable));
                if (!string.IsNullOrEmpty(exclCol))
                    ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value = exclCol;
            }

            public override bool SetupThunk()
            {
                bool thunkNeeded = false;

                // Call base
                base.SetupThunk();

                IDTSInput100 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    // Do not fire AddColumn events or it will cause SetColumnType errors
                    thunkNeeded = true;
                    // Runs through the AddColumn override below, so the placeholder is typed
                    // DT_WSTR(250) on its source component.
                    AddColumn("THUNK_COLUMN");
                }

                return thunkNeeded;
            }

            /// <summary>
            /// Writes back the saved exclusion settings and then clears every input column, whether
            /// dynamic or not.
            /// </summary>
            protected override void Restore()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Restore table and column
                ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value = m_origExclTable;
                ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value = m_origExclCol;

                // Get input
                IDTSInput100 input = GetInput();

                // Remove all columns
                input.InputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Gets the DynamicComponent object stored in the column's "DynamicComponent" custom
            /// property and has it retype the column before it is used.
            /// </summary>
            public override void AddColumn(string colName)
            {
                // Get column pointer
                IDTSOutputColumn100 outCol = GetDynamicColumns().Get(colName);

                // Propagate to base
                DynamicComponent dynaComp = (DynamicComponent)outCol.CustomPropertyCollection[
                    "DynamicComponent"].Value;
                // Sets the column to a Unicode string of length 250 with code page 0.
                dynaComp.SetColumnType(colName, DataType.DT_WSTR, 250, 0, 0, 0);

                // Use column
                UseDynamicColumn(outCol);

                // Done
            }

            /// <summary>
            /// Ignores colName and removes every input column, because this transform works on a
            /// single extraction column.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Get input
                IDTSInput100 input = GetInput();

                // Remove all columns
                input.InputColumnCollection.RemoveAll();
            }
        }

        internal partial class DynamicFuzzyLookup : DynamicTransformComponent
        {
            public const string Clsid = "{AD9B9B83-DB60-4188-B57D-93C5155DFACC}";

            /// <summary>
            /// Reference column elements parsed from ReferenceMetadataXml; AddColumn looks up
            /// JoinToReferenceColumn among them.
            /// </summary>
            private XmlNodeList m_refCols;
            /// <summary>
            /// Per-column lookup configuration keyed by column name. It must be set by Setup or
            /// SetupThunk before AddColumn runs, because AddColumn indexes it without a null check.
            /// </summary>
            private Hashtable m_configs;

            public DynamicFuzzyLookup(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// Optionally sets the reference table and match index from variables and reloads the
            /// component metadata through a design-time instance. It then parses the reference
            /// column list and calls AddColumn for each dynamic column.
            /// </summary>
            public override void Setup()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Remove THUNK column if any
                RemoveThunk();

                // Retrieve Reference table name

                // Bug #3438 - FuzzyLookup fails to parse 'referenceTableName' custom property
                // during execution if the value is a result of expression. When this value is 
                // set in runtime, all metadata needs to be re-read to satisfy internal validation.

                // refrence obtained meta-data will keep a copy of the actual metadata so the operation
                // will be possible after execution without refreshing the component at design time

                string refTable = Convert.ToString(GetVariable(
                    GetProperty<string>("ReferenceTableVariable")));
                // Empty variable values leave the design-time reference table unchanged.
                if (!string.IsNullOrEmpty(refTable))
                    ComponentMetaData.CustomPropertyCollection["ReferenceTableName"].Value = refTable;

                // Retrieve Match index name
                string matchIndexName = Convert.ToString(GetVariable(
                    GetProperty<string>("MatchIndexNameVariable")));
                if (!string.IsNullOrEmpty(matchIndexName))
                    ComponentMetaData.CustomPropertyCollection["MatchIndexName"].Value = matchIndexName;

                // Refresh metadata in order to re-retrieve the reference metadata
                ComponentMetaData.ValidateExternalMetadata = true;
                // Instantiate returns the design-time wrapper. Its ReinitializeMetaData call
                // re-reads the reference metadata for the table just set.
                CManagedComponentWrapper module = ComponentMetaData.Instantiate();

                InitializeConnections();
                
                // Connections must be acquired before ReinitializeMetaData can read the reference
                // table.
                module.AcquireConnections(null);
                try
                {
                    module.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    // The component name is added to the message and the original exception is
                    // kept as the inner exception.
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P,
                        ComponentMetaData.Name, ex.Message), ex);
                }
                finally
                {
                    // Runs whether or not the reload succeeds: it releases the connections, closes
                    // them, and turns external-metadata validation back off.
                    module.ReleaseConnections();
                    CloseConnections();

                    // Disable initialize metadata in order do have rest done at component initialization
                    ComponentMetaData.ValidateExternalMetadata = false;
                }

                // Load reference metadata
                XmlDocument doc = new XmlDocument();
                // Read after the reload, so the XML describes the reference table now configured.
                doc.LoadXml((string)ComponentMetaData.CustomPropertyCollection[
                    "ReferenceMetadataXml"].Value);
                // Each selected element carries name, dataType, length, precision, scale and
                // codePage attributes, which AddColumn parses.
                m_refCols = doc.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");

                // Retrieve cached unmatched configuration
                m_configs = GetColumnConfiguration();

                // Process columns
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    // Inflate pipeline from cached information
                    AddColumn(dynamicCol.Name);
                }
            }

            /// <summary>
            /// When the input is empty, builds a self-contained placeholder setup. The reference
            /// metadata holds one DT_BOOL column named THUNK_COLUMN, and the configuration joins
            /// that column to itself. Returns true in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkNeeded = false;

                // Call base
                base.SetupThunk();

                // PackageStart should add input and output columns is there are none
                IDTSInput100 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    thunkNeeded = true;
                    // Do not fire AddColumn events or it will cause SetColumnType errors
                    string newCol = "THUNK_COLUMN";

                    // PackageStart should add reference metadata xml
                    ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value =
                        string.Format(@"<referenceMetadata><referenceColumns><referenceColumn name=""{0}"" dataType=""DT_BOOL"" length=""0"" precision=""0"" scale=""0"" codePage=""0""/></referenceColumns></referenceMetadata>", newCol);

                    // Load reference metadata
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml((string)ComponentMetaData.CustomPropertyCollection[
                        "ReferenceMetadataXml"].Value);
                    m_refCols = doc.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");

                    // PackageStart should add lookup pins configuration
                    Hashtable hashInput = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    hashInput["InputColumn"] = newCol;
                    hashInput["JoinToReferenceColumn"] = newCol;
                    // The placeholder's looked-up output column is named
                    // "THUNK_COLUMN_ResultColumn".
                    hashInput["ResultColumn"] = newCol + "_ResultColumn";

                    // The comparer ignores case, so AddColumn finds the configuration even when
                    // the column name differs in case.
                    m_configs = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    m_configs[newCol] = hashInput;
                    
                    AddColumn(newCol);
                }

                return thunkNeeded;
            }

            /// <summary>
            /// Removes only the input columns whose names are in the dynamic list. It calls
            /// RemoveColumn so the derived output columns go with them.
            /// </summary>
            protected override void Restore()
            {
                // Skip if no dynamic columns registered
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Get component dynamic column collection
                IDTSInput100 input = GetInput();

                // Remove columns
                int columnCount = input.InputColumnCollection.Count;
                // Iterates backwards because each removal shifts the later indices.
                for (int i = columnCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[i];

                    if (!dynamicColumns.Exists(column.Name))
                        continue;

                    RemoveColumn(column.Name);
                }
            }

            /// <summary>
            /// Adds a pass-through output typed like the input. If the column has a configuration,
            /// it also adds the looked-up reference column and, for fuzzy joins, a similarity
            /// score. For example, joining Name to CustName with no ResultColumn gives the outputs
            /// "Name", "CustName" and "_Similarity_CustName".
            /// </summary>
            public override void AddColumn(string colName)
            {
                // Get column pointer
                IDTSOutputColumn100 outCol = GetDynamicColumns().Get(colName);

                // Use column
                IDTSInputColumn100 inputCol = UseDynamicColumn(outCol);

                // SimMatchIndex, Confidence and ExtraColumns outputs are removed or not by component
                // meta-data the same way for all input columns so the only custom behavior needed
                // to be implemented is ResultColumn

                // Add MatchedColumn
                IDTSOutputColumn100 outMatchCol = null;

                // Add MatchedColumn
                outMatchCol = this._AddOutputCol(outCol.Name);
                outMatchCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                    inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                // This lineage link is what RemoveColumn uses to find the pass-through and
                // similarity columns.
                outMatchCol.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inputCol.LineageID;
                outMatchCol.CustomPropertyCollection["ColumnType"].Value = 0;

                OnColumnAdded(false, outMatchCol.Name);

                // Get unmatched configuration
                Hashtable config = (Hashtable)m_configs[outCol.Name];
                // A column without a configuration gets only the pass-through output.
                if (config == null)
                    return;

                // Search column in reference columns and add it to the output
                this._SetupInputColLookupProps(inputCol, config);
                string joinToRefCol = GetConfiguration<string>(config,
                    "JoinToReferenceColumn");
                // Throws if the join target is not among the reference columns parsed from the
                // metadata XML.
                XmlElement refCol = this._FindReferenceCol(joinToRefCol);
                if (refCol == null)
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.RefColumnNotFound_1P, joinToRefCol));

                // Ouput name has to be explictely specified
                string outName = (string)config["ResultColumn"];
                // An empty ResultColumn falls back to the reference column's name.
                if (string.IsNullOrEmpty(outName))
                    outName = joinToRefCol;

                outMatchCol = this._AddOutputCol(outName);
                // The type comes from the reference XML attributes, for example dataType="DT_WSTR"
                // with length="50". A missing numeric attribute yields an empty string, and
                // int.Parse then throws.
                outMatchCol.SetDataTypeProperties(
                    (DataType)Enum.Parse(typeof(DataType), refCol.GetAttribute("dataType")), 
                    int.Parse(refCol.GetAttribute("length")), 
                    int.Parse(refCol.GetAttribute("precision")), 
                    int.Parse(refCol.GetAttribute("scale")), 
                    int.Parse(refCol.GetAttribute("codePage")));
                // Tagged with the reference name, which RemoveColumn matches on later.
                outMatchCol.CustomPropertyCollection["CopyFromReferenceColumn"].Value = joinToRefCol;
                outMatchCol.CustomPropertyCollection["ColumnType"].Value = 0;
                
                OnColumnAdded(false, outMatchCol.Name);
                
                // Fuzzy join - add similarity column
                if ((int)inputCol.CustomPropertyCollection["JoinType"].Value != 0)
                {
                    outMatchCol = this._AddOutputCol(string.Format("_Similarity_{0}", joinToRefCol));
                    // The similarity score is a 4-byte float and carries ColumnType 3, unlike the
                    // columns above.
                    outMatchCol.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                    outMatchCol.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inputCol.LineageID;
                    outMatchCol.CustomPropertyCollection["ColumnType"].Value = 3;
                    
                    OnColumnAdded(false, outMatchCol.Name);
                }

                // Done
            }

            /// <summary>
            /// Deletes every output column tied to the input column, either by source lineage or by
            /// copied reference name, and then the input column itself.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Process all inputs
                IDTSInput100 input = GetInput();

                // Get input part of the output column
                IDTSInputColumn100 inputCol = input.InputColumnCollection[colName];

                // The reference-copy column is tagged with the joined reference column's name.
                IDTSCustomProperty100 joinProp = ComponentHelper.GetProperty(inputCol.CustomPropertyCollection,
                    "JoinToReferenceColumn");
                // A missing or empty join property falls back to the column's own name as the
                // reference name.
                string refName = joinProp != null ? Convert.ToString(joinProp.Value) : null;
                if (string.IsNullOrEmpty(refName))
                    refName = colName;

                // Cruise all outputs
                IDTSOutput100 output = GetOutput();
                int columnCount = output.OutputColumnCollection.Count;
                // Goes backwards so that removing a column does not shift the columns not yet
                // checked.
                for (int i = columnCount - 1; i >= 0; i--)
                {
                    IDTSOutputColumn100 outCol = output.OutputColumnCollection[i];

					IDTSCustomProperty100 prop = null;

					// Deletes all relation outputs
					prop = ComponentHelper.GetProperty(outCol.CustomPropertyCollection,
						"SourceInputColumnLineageID");
					if (prop != null)
					{
						// Catches the pass-through and similarity columns, both of which carry the
						// input's lineage ID.
						if (Convert.ToInt32(prop.Value) == inputCol.LineageID)
							output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
					}

					// Deletes all relation outputs
					prop = ComponentHelper.GetProperty(outCol.CustomPropertyCollection,
						"CopyFromReferenceColumn");
					if (prop != null)
					{
						// Catches the looked-up reference column. The name comparison is
						// case-sensitive.
						if (Convert.ToString(prop.Value) == refName)
							output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
					}
                }

                // Remove input column
                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }
        }
	}
}
