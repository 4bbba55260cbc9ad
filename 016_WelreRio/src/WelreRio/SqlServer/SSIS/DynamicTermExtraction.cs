/*
 * Drives a transform component from package variables at run time. Setup takes the dynamic column
 * named by a variable as the one column to extract from. It may also swap the exclusion table and
 * column properties for variable values, after saving the current values. Restore writes the saved
 * values back and clears all input columns. SetupThunk adds the LogRowsProcessed column when no
 * input column is selected, and AddColumn types an added column as a 250-character Unicode string
 * before using it.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        /// <summary>
        /// TermExtraction component wrapper
        /// </summary>
        // ---------------------------------------------------------------------
        internal sealed class DynamicTermExtraction : DynamicTransformComponent
        {
            public const string Clsid = "{D05C7FBF-D6FC-4DE8-A846-D1601138DE7E}";

            internal static class Consts
            {
                public const string ExtractColVariable = "ExtractionColumnVariable";
                public const string ExclTableVariable = "ExclusionTableVariable";
                public const string ExclColVariable = "ExclusionColumnVariable";
            }

            /// <summary>
            /// Exclusion table and column property values from before Setup, kept so Restore can
            /// put them back.
            /// </summary>
            private string m_savedTableName;
            private string m_savedColName;

            // -----------------------------------------------------------------
            public DynamicTermExtraction(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variables, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipeline, connections, variables, componentEvents, log, properties)
            {
            }

            // -----------------------------------------------------------------
            public override void Setup()
            {
                // Get columns to extract term from
                ListColumns evColumns = GetDynamicColumns();
                // With no dynamic columns Setup changes nothing, and Restore checks the same
                // condition before it writes the saved values back.
                if (evColumns.Count == 0)
                    return;

                // need to remove the group if any
                RemoveThunk();

                // Get name of the column to extract using a variable
                string colName = Convert.ToString(
                    GetVariable((string)GetProperty(Consts.ExtractColVariable)));
                // Only this one column, the one named by the variable's value, is passed to
                // UseDynamicColumn.
                IDTSOutputColumn100 evColumn = evColumns.Get(colName);

                // Use the selected column
                UseDynamicColumn(evColumn);

                // Table to use as exclusion. From property or variable
                m_savedTableName = Convert.ToString(ComponentMetaData.CustomPropertyCollection[
                    Properties.ExclusionTableKey].Value);
                string tableName = Convert.ToString(GetVariable(
                    (string)GetProperty(Consts.ExclTableVariable)));
                // The variable overrides the property only when its value is non-empty. For
                // example, a variable holding an empty string keeps the configured table, while
                // one holding another table name replaces it until Restore.
                if (!string.IsNullOrEmpty(tableName))
                    ComponentMetaData.CustomPropertyCollection[
                        Properties.ExclusionTableKey].Value = tableName;

                // Column to use as exclusion. From property or variable
                m_savedColName = Convert.ToString(
                    ComponentMetaData.CustomPropertyCollection[Properties.ExclusionColumnKey].Value);
                string colName2 = Convert.ToString(
                    GetVariable((string)GetProperty(Consts.ExclColVariable)));
                // The exclusion column follows the same rule: a null or empty variable value
                // leaves the property as configured, because Convert.ToString of null gives an
                // empty string.
                if (!string.IsNullOrEmpty(colName2))
                    ComponentMetaData.CustomPropertyCollection[
                       Properties.ExclusionColumnKey].Value = colName2;
            }

            // -----------------------------------------------------------------
            public override bool SetupThunk()
            {
                bool ok = false;

                base.SetupThunk();

                // When the input has no columns after the base class removes the thunk, the
                // LogRowsProcessed column is added through AddColumn and true is returned;
                // otherwise the result is false.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    ok = true;
                    AddColumn(DynamicComponentNames.LogRowsProcessed);
                }
                return ok;
            }

            // -----------------------------------------------------------------
            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                ComponentMetaData.CustomPropertyCollection[
                    Properties.ExclusionTableKey].Value = m_savedTableName;
                ComponentMetaData.CustomPropertyCollection[
                    Properties.ExclusionColumnKey].Value = m_savedColName;

                // Every input column is removed, not just the dynamic one, in the same way that
                // RemoveColumn ignores its name.
                GetInput().InputColumnCollection.RemoveAll();
            }

            // -----------------------------------------------------------------
            public override void AddColumn(string name)
            {
                // The component that owns the dynamic column, held in its ComponentCol custom
                // property, sets the column to DT_WSTR of length 250 before the column is used as
                // input.
                IDTSOutputColumn100 evColumn = GetDynamicColumns().Get(name);
                
                // Set the column type and capacity
                ((DynamicComponent)evColumn.CustomPropertyCollection[DynamicComponent.ComponentCol].Value).
                    SetColumnType(name, DataType.DT_WSTR, 250, 0, 0, 0);

                UseDynamicColumn(evColumn);
            }

            // -----------------------------------------------------------------
            public override void RemoveColumn(string name)
            {
                // clear the column
                GetInput().InputColumnCollection.RemoveAll();
            }
        }
    }
}
