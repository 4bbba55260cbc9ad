using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline;
using Pipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

#if SRC2014
using DTSWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DTSPipelineWrap=Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#else
using DTSWrap = Microsoft.SqlServer.Dts.Runtime;
#endif

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {

        /// <summary>
        /// Implements conditional split where conditions are read from the variable named in the OutputsExpressionVariable property
        /// </summary>
        internal sealed class DynamicCondSplit : DynamicTransformComponent
        {
            public const string Clsid = "{6FA01478-82BB-40D8-B16F-690406F18AEE}";

            public DynamicCondSplit(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                DTSWrap.Connections connections,
                DTSWrap.VariableDispenser dispenser,
                DTSWrap.IDTSComponentEvents events,
                DTSWrap.IDTSLogging log,
#endif

                DynamicComponentProperties componentProperties)
                : base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                if (0 == GetDynamicColumns().Count)
                    return;

                RemoveThunk();

                //Get expression variable
                string[] expressions = Expressions();

                if (expressions.Length !=
                    ComponentMetaData.OutputCollection.Count - 2)
                {
                    throw new System.ApplicationException(
                        string.Format(
                        Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, Consts.OutsExprVariable,
                        ComponentMetaData.OutputCollection.Count - 2,
                        expressions.Length));
                }

                SetOutputConfiguration(expressions);
            }

            public override bool SetupThunk()
            {
                //This component has no thunk
                return false;
            }

            protected override void Restore()
            {
                //Delete all input columns that we've added
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();
                if (0 == dynColumns.Count)
                    return;

                string[] expr = new string[ComponentMetaData.OutputCollection.Count];
                for (int i = 0, cnt = expr.Length; i < cnt; i++)
                    expr[i] = "TRUE";
                SetOutputConfiguration(expr);

                Pipeline.IDTSInput100 input = GetInput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    Pipeline.IDTSInputColumn100 column = input.InputColumnCollection[i];
                    if (dynColumns.Exists(column.Name))
                    {
                        //No need to clear output. Since expressions are now bogus,
                        //there will be no output.
                        input.InputColumnCollection.RemoveObjectByID(column.ID);
                    }
                }
            }

            #region IDynamicComponent Members

            public override void SetColumnType(
                string name,
#if SRC2014
                DTSWrap.DataType dataType,
#else
                DTSWrap.DataType dataType,
#endif
                int length,
                int precision,
                int scale, 
                int codepage)
            {
                //Ignore
            }

            public override void AddColumn(string name)
            {
                //Ignore
            }

            public override void RemoveColumn(string name)
            {
                Pipeline.IDTSInput100 input = GetInput();
                Pipeline.IDTSInputColumn100 column = input.InputColumnCollection[name];
                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }

            #endregion

            string[] Expressions()
            {
                ArrayList ret = new ArrayList();

                string variableName = (string)GetProperty(Consts.OutsExprVariable);
#if SRC2014
                object expressionValue = GetVariable(variableName);
#else
                object expressionValue = GetVariable(variableName);
#endif

                if (expressionValue is string)
                    ret = new ArrayList(Regex.Unescape((string)expressionValue).Split(new string[] { "\r\n" }, StringSplitOptions.None));
                else if (expressionValue is ICollection)
                    ret = new ArrayList((ICollection)expressionValue);
                else if (expressionValue is IEnumerable)
                {
                    foreach (string value in (IEnumerable)expressionValue)
                        ret.Add(value);
                }
                else if (expressionValue is ADODB.Recordset)
                {
                    ADODB.Recordset recordset = (ADODB.Recordset)expressionValue;
                    while (!recordset.EOF)
                    {
                        ret.Add(recordset.Fields[0].Value.ToString());
                        recordset.MoveNext();
                    }
                }
                else if (expressionValue is DataSet)
                {
                    DataTable table = ((DataSet)expressionValue).Tables[0];
                    for (int cnt = table.Rows.Count, i = 0; i < cnt; i++)
                    {
                        DataRow row = table.Rows[i];
                        ret.Add(row[0].ToString());
                    }
                }
                else
                    throw new ApplicationException(
                        string.Format(
                        Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, Consts.OutsExprVariable, "string, Array, DataSet, ADORecordset or IEnumerable",
                        null != expressionValue ? expressionValue.ToString() : Res.DataFlowTaskPlus.Null));

                return (string[])ret.ToArray(typeof(string));
            }

            string SubstituteColumns(string expression)
            {
                string ret = expression;

                //For each dynamic column
                foreach (Pipeline.IDTSOutputColumn100 dynColumn in GetDynamicColumns())
                {
                    Regex regex = new Regex(
                        string.Format(Consts.ColumnRE_1P, dynColumn.Name));

                    if (regex.IsMatch(ret))
                    {
                        UseDynamicColumn(dynColumn);

                        string replacement = string.Format("#{{{0}}}", dynColumn.ID);
                        string replaced = ret.Replace(
                            string.Format("[{0}]", dynColumn.Name), replacement);
                        
                        if (ret != replaced)
                            ret = replaced;
                        else
                            ret = regex.Replace(ret, replacement);
                    }
                }

                return ret;
            }

            void SetOutputConfiguration(string[] conditions)
            {
                int index = 0;
                foreach (Pipeline.IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (index == conditions.Length)
                        break;

                    string strCond = conditions[index];

                    if (string.IsNullOrEmpty(strCond))
                    {
                        index ++;
                        continue;
                    }

                    bool exists = true;
                    try
                    {
                        //Check if output exists - also works for default and error outputs
                        output.CustomPropertyCollection["FriendlyExpression"].Value = strCond;
                    }
                    catch
                    {
                        //Output does not exist -
                        //default_output is not listed in this collection
                        //And expression might be empty
                        exists = false;
                    }

                    if (exists)
                    {
                        output.CustomPropertyCollection["OutputID"].Value = index;
                        output.CustomPropertyCollection["Expression"].Value = SubstituteColumns(strCond);
                        index ++;
                    }
                }
            }

            internal static class Consts
            {
                public const string OutsExprVariable = "OutputsExpressionVariable";
                public const string ColumnRE_1P = @"(?<![\w:]){0}(?![\w:])";
            }
        }
    }
}
