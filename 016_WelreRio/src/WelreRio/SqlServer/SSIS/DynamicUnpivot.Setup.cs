/*
 * Lays out the unpivot transform's input and output columns from the list of dynamic columns.
 * Setup reads three package variables whose names come from component properties: a destination
 * column name, a pivot value column name and a comma-separated list of pivot keys. Columns not
 * named as keys pass through one-to-one, then a 250-character Unicode destination column flagged
 * dynamic is added, and every key column feeds one shared pivot value column. Each used input
 * column stores the ID of its target output column in a custom property, and key columns also
 * store their own name.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Res;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicUnpivot : DataFlowTaskPlus.DynamicTransformComponent
        {
            /// <summary>
            /// Setup
            /// </summary>
            public override void Setup()
            {
                // Get dynamic columns
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                // With no dynamic columns Setup returns before RemoveThunk, so the existing
                // metadata stays as it is.
                if (dynamicColumns.Count == 0) return;

                RemoveThunk();

                // Read variables
                string destinationColumnName = Convert.ToString(GetVariable((string)GetProperty(Consts.DestColVariable)));
                // Convert.ToString turns a null variable value into an empty string, so a missing
                // or empty value stops Setup with an ApplicationException.
                if (string.IsNullOrEmpty(destinationColumnName))
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.DestColVariable, Consts.PivotKeysVariable, "DestinationColumnVariable"));

                // This name becomes the single output column that receives the values of all key
                // columns in the second pass.
                string destPivSourceColumnName = Convert.ToString(GetVariable((string)GetProperty(Consts.PivotColVariable)));
                if (string.IsNullOrEmpty(destPivSourceColumnName))
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.PivotColVariable, Consts.PivotKeysVariable, "DestinationColumnVariable"));

                string pivotKeysVariable = (string)GetProperty(Consts.PivotKeysVariable);
                // Example: "Q1, Q2,," splits into "Q1" and " Q2" because empty entries are
                // dropped, and the leading space is handled by Trim in the comparisons below; a
                // value of ",," yields no keys and throws.
                string[] pivotKeys = Convert.ToString(GetVariable(pivotKeysVariable)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (pivotKeys.Length == 0)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.PivotKeysVariable, "DestinationColumn", "PivotColumn"));

                IDTSInput100 input = GetInput();

                // pass to output non UnPivot columns
                IDTSOutput100 output = GetOutput();

                // First pass: each dynamic column not named as a key gets its own output column
                // with the same data type; keys are compared after trimming and without case, so "
                // q1" matches a column named "Q1".
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    // Skip pivot cols
                    if (Array.Exists(pivotKeys, m => m.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase))) continue;
                    IDTSInputColumn100 inputCol = UseDynamicInputCol(dynamicCol);
                    IDTSOutputColumn100 outCol = AddDynamicOutputCol(inputCol.Name);
                    outCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length, inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                    // Links the input column to its output column by ID; key columns get the same
                    // link in the second pass, but to the shared pivot value column.
                    inputCol.CustomPropertyCollection[DynamicTransformComponent.Consts.CustomProp_OutputID].Value = outCol.ID;
                    OnColumnAdded(output.Name, outCol);
                }

                // Added after all pass-through columns, so the output order is pass-through
                // columns, then this destination column, then the pivot value column.
                IDTSOutputColumn100 destColumn = AddDynamicOutputCol(destinationColumnName);
                destColumn.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                destColumn.CustomPropertyCollection[DynamicTransformComponent.Consts.CustomProp_Dynamic].Value = true;
                OnColumnAdded(output.Name, destColumn);

                // create destination pivot column
                IDTSOutputColumn100 destPivotColumn = null;

                // pass to output UnPivot columns
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    if (Array.Exists(pivotKeys, m => m.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        IDTSInputColumn100 inputCol = UseDynamicInputCol(dynamicCol);
                        inputCol.CustomPropertyCollection[DynamicTransformComponent.Consts.InputColumnPivotKey].Value = dynamicCol.Name;

                        // Created on the first key column only, so its data type, length,
                        // precision, scale and code page come from that first key's input column;
                        // later keys reuse it as is.
                        if (destPivotColumn == null)
                        {
                            destPivotColumn = AddDynamicOutputCol(destPivSourceColumnName);
                            destPivotColumn.SetDataTypeProperties(inputCol.DataType, inputCol.Length, inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                            OnColumnAdded(output.Name, destPivotColumn);
                        }

                        // Every key column points at the same output column ID, which is what
                        // folds several key columns into one.
                        inputCol.CustomPropertyCollection[DynamicTransformComponent.Consts.CustomProp_OutputID].Value = destPivotColumn.ID;
                    }
                }
            }

            /// <summary>
            /// Returns true when, after base.SetupThunk, the input has no columns; that case is
            /// treated as the old format and gets a column named DynamicColName through AddColumn.
            /// </summary>
            public override bool SetupThunk()
            {
                bool isOldFormat = false;
                // Init I/O for thunk
                base.SetupThunk();

                // Last minute correction - DynamicColName required but prop not set in the past
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    isOldFormat = true;
                    AddColumn("DynamicColName");
                }

                return isOldFormat;
            }

            /// <summary>
            /// Clears all input and output columns, but only when dynamic columns exist; with none,
            /// the metadata is left untouched.
            /// </summary>
            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0) return;
                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Builds the layout for one dynamic column: a 250-character Unicode "Value" output
            /// flagged dynamic, then a pass-through output of the source column's type. The input
            /// column's pivot key is its own name, and its OutputID points to the pass-through
            /// column, not to "Value".
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 srcOutputColumn = GetDynamicColumns().Get(name);

                IDTSOutputColumn100 outputColumn = AddDynamicOutputCol("Value");
                outputColumn.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                outputColumn.CustomPropertyCollection[DynamicTransformComponent.Consts.CustomProp_Dynamic].Value = true;

                IDTSInputColumn100 inputColumn = UseDynamicInputCol(srcOutputColumn);
                inputColumn.CustomPropertyCollection[DynamicTransformComponent.Consts.InputColumnPivotKey].Value = srcOutputColumn.Name;

                outputColumn = AddDynamicOutputCol(srcOutputColumn.Name);
                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                inputColumn.CustomPropertyCollection[DynamicTransformComponent.Consts.CustomProp_OutputID].Value = outputColumn.ID;
            }

            /// <summary>
            /// Ignores the name and clears every input and output column, as Restore does but
            /// without its dynamic-column check.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Creates a named output column with a Dynamic custom property set to false and
            /// registers it in DynamicColumns under the output's ID, creating that list on first
            /// use; callers set Dynamic to true where needed.
            /// </summary>
            private IDTSOutputColumn100 AddDynamicOutputCol(string name)
            {
                IDTSOutputColumn100 col = null;
                IDTSOutput100 output = GetOutput();
                col = output.OutputColumnCollection.New();
                col.Name = name;

                IDTSCustomProperty100 dynamicProp = col.CustomPropertyCollection.New();
                dynamicProp.Name = DynamicTransformComponent.Consts.CustomProp_Dynamic;
                dynamicProp.Value = false;

                DynamicComponent.ListColumns columns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (columns == null)
                {
                    columns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = columns;
                }
                columns.Add(col);

                return col;
            }

            /// <summary>
            /// Adds the OutputID and pivot key custom properties with no values; callers always
            /// fill OutputID and set the pivot key only on columns treated as keys.
            /// </summary>
            private IDTSInputColumn100 UseDynamicInputCol(IDTSOutputColumn100 dynamicColumn)
            {
                IDTSInputColumn100 column = UseDynamicColumn(dynamicColumn);
                column.CustomPropertyCollection.New().Name = DynamicTransformComponent.Consts.CustomProp_OutputID;
                column.CustomPropertyCollection.New().Name = DynamicTransformComponent.Consts.InputColumnPivotKey;
                return column;
            }

            #region Constant definitions
            /// <summary>
            /// Names of component properties; each property's value is in turn the name of the
            /// package variable Setup reads.
            /// </summary>
            internal static class Consts
            {
                public const string PivotColVariable = "PivotColumnVariable";
                public const string DestColVariable = "DestinationColumnVariable";
                public const string PivotKeysVariable = "PivotKeysVariable";
            }
            #endregion
        }
    }
}
