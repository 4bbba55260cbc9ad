/*
 * Drives a lookup transform from package variables at run time. Setup saves the current terms
 * table and column properties and replaces them with variable values. It then turns every dynamic
 * column into an input column plus a matching output column, flagging the one named by the lookup
 * variable. Restore puts the saved properties back and removes those columns. Each output column
 * records its input column's lineage ID and is listed under the output's ID in DynamicColumns. The
 * ConfigMode property on each input column decides, in RemoveColumn, whether its output column
 * goes too.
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
        /// TermLookup component wrapper
        /// </summary>
        // ---------------------------------------------------------------------
        internal sealed class DynamicTermLookup : DynamicTransformComponent
        {
            public const string Clsid = "{558A2DA4-BD02-4154-B118-2E07F02A7FB8}";

            internal static class Consts
            {
                public const string LookupColVariable = "LookupColumnVariable";
                public const string RefTableVariable = "ReferenceTableVariable";
                public const string RefColVariable = "ReferenceColumnVariable";
            }

            private string m_savedTableName;
            private string m_savedColName;

            // -----------------------------------------------------------------
            public DynamicTermLookup(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variables, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipeline, connections, variables, componentEvents, log, properties)
            {
            }

            // -----------------------------------------------------------------
            public override void Setup()
            {
                // Get the dynamic columns
                ListColumns evColumns = GetDynamicColumns();
                // With no dynamic columns there is no property swap and no column is created, and
                // Restore checks the same condition.
                if (evColumns.Count == 0)
                    return;

                // need to remove the group if any
                RemoveThunk();

                // Get the column to used for the lookup
                string lookupColName = Convert.ToString(GetVariable(
                    (string)GetProperty(Consts.LookupColVariable)));
                // Get the reference table name
                string refTableName = Convert.ToString(GetVariable(
                    (string)GetProperty(Consts.RefTableVariable)));

                // Save current lookup table name and exchange it with from variable
                m_savedTableName = Convert.ToString(ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsTableKey].Value);
                // Unlike the exclusion properties of the extraction wrapper, this property is
                // replaced even when the variable is empty or unset: Convert.ToString of null
                // gives an empty string, which is assigned as is.
                ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsTableKey].Value = refTableName;

                // Get the reference column name
                string refColName = Convert.ToString(GetVariable(
                    (string)GetProperty(Consts.RefColVariable)));

                // Save existing column name and exchange it with the from variable
                m_savedColName = Convert.ToString(ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsColumnKey].Value);
                // The terms column is replaced the same way, with no check for an empty value.
                ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsColumnKey].Value = refColName;

                // Make the columns read-only referenced
                foreach (IDTSOutputColumn100 evColumn in evColumns)
                {
                    // Every dynamic column gets an input column with ConfigMode 0, and the one
                    // whose name equals the lookup variable's value, ignoring case, is set to 2.
                    // For example, with dynamic columns Title and Body and a variable holding
                    // title, Title gets 2 and Body keeps 0.
                    IDTSInputColumn100 icColumn = CreateGhostInputColumn(evColumn);

                    // mark changed column
                    if (evColumn.Name.Equals(
                        lookupColName, StringComparison.OrdinalIgnoreCase))
                    {
                        icColumn.CustomPropertyCollection[DynamicComponentNames.ConfigMode].Value = 2;
                    }
                    // Each input column, flagged or not, also gets an output column with the same
                    // name and type.
                    CreateTranslatedOutpoutColumn(icColumn);
                }
            }

            // -----------------------------------------------------------------
            public override bool SetupThunk()
            {
                bool ok = false;

                base.SetupThunk();

                // With no input columns left after the base class removes the thunk, the
                // LogRowsProcessed column is added as a flagged input and output pair and true is
                // returned.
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
                ListColumns evColumns = GetDynamicColumns();
                if (evColumns.Count == 0)
                    return;

                // Restore saved lookup info
                ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsTableKey].Value = m_savedTableName;
                ComponentMetaData.CustomPropertyCollection[
                    Properties.TermsColumnKey].Value = m_savedColName;

                // Clear input columns
                IDTSInput100 input = GetInput();
                // The loop runs backwards because RemoveColumn deletes from this collection; going
                // forwards would shift the next column into the current index and skip it.
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[i];
                    // Only input columns whose names match dynamic columns are removed; all other
                    // input columns stay in place.
                    if (evColumns.Exists(column.Name))
                        RemoveColumn(column.Name);
                }
            }

            // -----------------------------------------------------------------
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 evColumn = GetDynamicColumns().Get(name);
                
                // Set the column type and capacity
                ((DynamicComponent)evColumn.CustomPropertyCollection[DynamicComponent.ComponentCol].Value).
                    SetColumnType(name, DataType.DT_WSTR, 250, 0, 0, 0);

                IDTSInputColumn100 column = CreateGhostInputColumn(evColumn);
                // A column added here gets ConfigMode 2 and a mirroring output column, so a later
                // RemoveColumn also drops that output column.
                column.CustomPropertyCollection[DynamicComponentNames.ConfigMode].Value = 2;
                CreateTranslatedOutpoutColumn(column);
            }

            // -----------------------------------------------------------------
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 icColumn = input.InputColumnCollection[name];
                // Input columns created in this class carry ConfigMode 0 or 2, so for them the
                // output column of the same name is removed as well; only a value of 1 keeps it.
                // The cast expects the property to exist and to hold an int.
                if ((int)icColumn.CustomPropertyCollection[DynamicComponentNames.ConfigMode].Value != 1)
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 ocColumn = output.OutputColumnCollection[name];

                    // clear output column
                    output.OutputColumnCollection.RemoveObjectByID(ocColumn.ID);
                }
                // clear input column
                input.InputColumnCollection.RemoveObjectByID(icColumn.ID);
            }

            // -----------------------------------------------------------------
            private IDTSInputColumn100 CreateGhostInputColumn(IDTSOutputColumn100 evColumn)
            {
                // Create input column and save the output column ID
                IDTSInputColumn100 icColumn = UseDynamicColumn(evColumn);

                // Add config mode property
                IDTSCustomProperty100 icProperty = icColumn.CustomPropertyCollection.New();
                // ConfigMode starts at 0, and callers raise it to 2 for the lookup column and for
                // columns added through AddColumn.
                icProperty.Name = DynamicComponentNames.ConfigMode;
                icProperty.Value = 0;

                return icColumn;
            }

            // -----------------------------------------------------------------
            private IDTSOutputColumn100 CreateTranslatedOutpoutColumn(IDTSInputColumn100 icColumn)
            {
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 ocColumn = output.OutputColumnCollection.New();
                // The output column copies the input column's name and its data type, length,
                // precision, scale and code page.
                ocColumn.Name = icColumn.Name;

                // Set the column type and capacity
                // if match or no match
                ocColumn.SetDataTypeProperties(icColumn.DataType,
                    icColumn.Length, icColumn.Precision, icColumn.Scale, icColumn.CodePage);

                // save the input column ID so we can track it for the output
                IDTSCustomProperty100 ocProperty = ocColumn.CustomPropertyCollection.New();
                ocProperty.Name = DynamicComponentNames.InputCol;
                // The InputCol property stores the input column's lineage ID, so the output column
                // can be matched back to its source.
                ocProperty.Value = icColumn.LineageID;

                // create list for output info.
                ListColumns evColumns = (ListColumns)DynamicColumns[output.ID];
                // The list for this output in DynamicColumns is created on first use and is keyed
                // by the output's ID.
                if (evColumns == null)
                {
                    evColumns = new ListColumns();
                    DynamicColumns[output.ID] = evColumns;
                }
                evColumns.Add(ocColumn);

                OnColumnAdded(output.Name, ocColumn);
                return ocColumn;
            }
        }
    }
}
