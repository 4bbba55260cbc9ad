/*
 * Builds derived columns from configuration, where each entry gives a result column name, an
 * expression and type details. Setup calls RemoveThunk and loads the entries. For each entry it
 * promotes every dynamic column that the expression names in brackets to an input column. It then
 * either turns an existing dynamic column with the result name into a read-write input column, or
 * creates a new typed output column. In both cases it stores the original expression and a version
 * rewritten by FinalizeExpression as custom properties. Restore removes the result columns first
 * and then every dynamic column.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using Microsoft.VisualBasic;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicDerivedColumn : DynamicTransformComponent
        {
            /// <summary>
            /// Key names for the configuration variable and for the entries inside each
            /// derived-column hashtable.
            /// </summary>
            internal static class Consts
            {
                public const string DerivedConfigVariable = "DerivedConfigurationVariable";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigExpression = "Expression";
                public const string ConfigDataType = "DataType";
                public const string ConfigLength = "Length";
                public const string ConfigPrec = "Precision";
                public const string ConfigScale = "Scale";
                public const string ConfigCodePage = "CodePage";

                /// <summary>
                /// Bracketed column reference format; a column named Amount yields "[Amount]", the
                /// text searched for in expressions and replaced by FinalizeExpression.
                /// </summary>
                public const string ColumnRef_1P = "[{0}]";
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                // With no dynamic columns there is nothing to derive, so Setup returns before
                // RemoveThunk and leaves the component unchanged.
                if (dynColumns.Count == 0)
                    return;

                RemoveThunk();
                // Each hashtable in the array describes one derived column, keyed by the Consts
                // names.
                System.Collections.Hashtable[] derivedArray = GetConfiguration(Consts.DerivedConfigVariable) as System.Collections.Hashtable[];
                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // Output dynamic columns are tracked per output ID; the list is created on first
                // use so that new result columns created below can be recorded in it.
                DynamicComponent.ListColumns outputDynCol = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (null == outputDynCol)
                {
                    outputDynCol = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputDynCol;
                }
                foreach (System.Collections.Hashtable derived in derivedArray)
                {
                    // ri is the result column name and ei the expression exactly as configured.
                    string ri = (string)GetConfiguration(derived, Consts.ConfigResultCol);
                    string ei = (string)GetConfiguration(derived, Consts.ConfigExpression);

                    // add reference in expression to access the original value
                    string e2 = FinalizeExpression(ei);

                    // make sure we promote all columns referenced in the expresiion to input columns
                    // so that they stream into the component and will be avaliable in result
                    foreach (IDTSOutputColumn100 dynColumn in dynColumns)
                    {
                        // Matching is a plain substring test on the bracketed name, so a column
                        // named Qty is promoted when the expression contains [Qty], wherever that
                        // text appears.
                        if(ei.Contains(string.Format(Consts.ColumnRef_1P, dynColumn.Name)))
                        {
                            UseDynamicColumn(dynColumn);
                        }
                    }

                    // A result name that matches a dynamic column means the expression overwrites
                    // that column in place; any other name produces a new output column.
                    IDTSOutputColumn100 outputColumn = dynColumns.Find(ri);
                    if (null != outputColumn)
                    {
                        // Read-write usage lets the transform replace the incoming value of this
                        // column with the expression result.
                        IDTSInputColumn100 inputColumn = UseDynamicColumn(outputColumn, input, DTSUsageType.UT_READWRITE);
                        inputColumn.ErrorOrTruncationOperation = TI.bme(-516242373);

                        // Dispositions already set on the column are kept; only unset ones default
                        // to failing the component.
                        if (inputColumn.ErrorRowDisposition == DTSRowDisposition.RD_NotUsed)
                        {
                            inputColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                        }
                        if (inputColumn.TruncationRowDisposition == DTSRowDisposition.RD_NotUsed)
                        {
                            inputColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        }

                    	// store the expression in the column properties
                    	IDTSCustomProperty100 expressionProperty = inputColumn.CustomPropertyCollection.New();
                    	expressionProperty.Name = TI.bme(-516242927);
                    	expressionProperty.Value = ei;
					
                        IDTSCustomProperty100 finalExpressionProperty = inputColumn.CustomPropertyCollection.New();
                        // The ID-based rewrite from FinalizeExpression is kept in a second
                        // property alongside the original text.
                        finalExpressionProperty.Name = TI.bme(-516242898);
                        finalExpressionProperty.Value = e2;
                    }
                    else
                    {
                        // Type settings come from the entry: DataType is parsed by enum member
                        // name and the other values are converted to Int32, so "DT_WSTR" with
                        // Length 50 and zeros elsewhere yields a 50-character Unicode string
                        // column.
                        IDTSOutputColumn100 newColumn = output.OutputColumnCollection.New();
                        newColumn.Name = ri;
                        newColumn.SetDataTypeProperties(
                            (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)Enum.Parse(typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType), (string)GetConfiguration(derived, Consts.ConfigDataType)),
                            System.Convert.ToInt32(GetConfiguration(derived, Consts.ConfigLength)),
                            System.Convert.ToInt32(GetConfiguration(derived, Consts.ConfigPrec)),
                            System.Convert.ToInt32(GetConfiguration(derived, Consts.ConfigScale)),
                            System.Convert.ToInt32(GetConfiguration(derived, Consts.ConfigCodePage)));

                        newColumn.ErrorOrTruncationOperation = TI.bme(-516242373);
                        // New result columns always fail the component on error or truncation,
                        // unlike promoted columns, whose existing settings are kept.
                        newColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                        newColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        // Recording the column as a dynamic column of the output ties it to this
                        // component's dynamic column tracking.
                        outputDynCol.Add(newColumn);

                        IDTSCustomProperty100 finalExpressionProperty = newColumn.CustomPropertyCollection.New();
                        finalExpressionProperty.Name = TI.bme(-516242898);
                        finalExpressionProperty.Value = e2;

                        IDTSCustomProperty100 expressionProperty = newColumn.CustomPropertyCollection.New();
                        expressionProperty.Name = TI.bme(-516242927);
                        expressionProperty.Value = ei;

                        // fire the event so the column can be updated with subsequent components
                        OnColumnAdded(output.Name, newColumn);
                    }         
                }
            }


            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (dynColumns.Count == 0)
                    return;

                // remove backend-created columns first
                foreach (System.Collections.Hashtable derived in GetConfiguration(Consts.DerivedConfigVariable))
                {
                    string ri = (string)GetConfiguration(derived, Consts.ConfigResultCol);
                    RemoveColumn(ri);
                }

                // remove all dynamics last
                foreach (IDTSOutputColumn100 dynColumn in dynColumns)
                {
                    // Errors are ignored here because a dynamic column may not exist as an input
                    // or output column of this component, for example when it was already removed
                    // as a result column above.
                    try
                    {
                        RemoveColumn(dynColumn.Name);
                    }
                    catch
                    {
                    }
                }
            }

            public override void AddColumn(string objectName)
            {
                // do nothing here as dynamic columns were promoted in Setup anyway
            }
        
            /// <summary>
            /// The name is looked up among input columns first; if that lookup or removal throws,
            /// the output columns are tried instead, and a failure there propagates to the caller.
            /// </summary>
            public override void RemoveColumn(string objectName)
            {
                try
                {
                    IDTSInput100 input = GetInput();
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[objectName];
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                }
                catch
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[objectName];
                    output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }
            }

            /// <summary>
            /// Replaces each bracketed dynamic column name with a reference formatted from that
            /// column's ID, so an expression can address columns by ID; bracketed names that are
            /// not dynamic columns are left as written.
            /// </summary>
            private string FinalizeExpression(string ei)
            {
                string expression = ei;

                IDTSInput100 input = GetInput();
                foreach (IDTSOutputColumn100 oc in GetDynamicColumns())
                {
                    string columnRef = string.Format(TI.bme(-516208755), oc.ID);
                    expression = expression.Replace(string.Format(Consts.ColumnRef_1P, oc.Name), columnRef);
                }

                return expression;
            }
        }
    }
}
