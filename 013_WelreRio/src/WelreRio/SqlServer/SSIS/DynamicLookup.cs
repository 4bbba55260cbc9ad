/*
 * Adapts a lookup transform so that its reference query and join columns are supplied at run time.
 * SetupThunk acts only while the ReferenceColumns property is empty. It records every current
 * input and output column (or a "Reference" placeholder) as XML, builds a SELECT over refTable,
 * and, unless full cache is used, builds a parameterized WHERE clause and a "#ID;" parameter list.
 * Setup later takes the SQL from a variable, reinitializes metadata and insists that the column
 * counts are unchanged. It then makes each dynamic column that is named in that XML a join input,
 * and adds the other reference columns as copied outputs. Restore clears those properties and
 * removes the dynamic input columns and the owned output columns.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicLookup : DynamicTransformComponent
        {
            public const string Clsid = "{9345248B-9709-4C04-90C1-0853F8B68EE8}";

            #region Statics

            internal static class Consts
            {
                public const string SqlCommandVariable = "SqlCommandVariable";
                /// <summary>
                /// SetupThunk writes one such element per column, and Setup reads the same
                /// attributes back. The dataType attribute holds the enum name (for example
                /// DT_WSTR), which Enum.Parse later turns back into a DataType.
                /// </summary>
                public const string ReferenceCol_6P = "<referenceColumn name=\"{0}\" dataType=\"{1}\" length=\"{2}\" precision=\"{3}\" scale=\"{4}\" codePage=\"{5}\"/>";
                /// <summary>
                /// With a column named a]b, the escaped name gives "[refTable].[a]]b] = ?"; each ?
                /// is filled by one join column.
                /// </summary>
                public const string ParamSql_1P = "[refTable].[{0}] = ?";
                /// <summary>
                /// With "SELECT * FROM T" and "[refTable].[Id] = ?", the result is "SELECT * FROM
                /// (SELECT * FROM T) AS refTable WHERE [refTable].[Id] = ?".
                /// </summary>
                public const string RefTableSql_2P = "SELECT * FROM ({0}) AS refTable WHERE {1}";
            }
            #endregion

            #region Constructor

            public DynamicLookup(
                MainPipe dataFlowTask,
                IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 componentEvents,
                IDTSLogging100 log,
                DynamicComponentProperties dynamicComponentProperties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, dynamicComponentProperties)
            { }

            #endregion

            #region Methods

            public override void Setup()
            {
                RemoveThunk();

                // Generate and set the custom properties
                string referenceVariable = Convert.ToString(GetVariable((string)GetProperty(Consts.SqlCommandVariable)));
                ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.SqlCommand].Value = referenceVariable;

                // Save the number of input / output columns to validate reinitialization
                IDTSInput100 input = GetInput();
                // The counts are taken before reinitializing. With 3 input columns before and 2
                // after, the check below throws with the component name, "Input", 3 and 2.
                int inputColumnsCount = input.InputColumnCollection.Count;
                IDTSOutput100 output = GetOutput();
                int outputColumnsCount = output.OutputColumnCollection.Count;

                // Reinitialize to reborn dynamic columns
                ReinitializeMetadata();

                if (input.InputColumnCollection.Count != inputColumnsCount)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, "Input", inputColumnsCount, input.InputColumnCollection.Count));

                if (output.OutputColumnCollection.Count != outputColumnsCount)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, "Output", outputColumnsCount, output.OutputColumnCollection.Count));

                // These are the referenceColumn elements that SetupThunk wrapped in a properties
                // root.
                XmlNodeList referenceColumns = Utils.LoadXmlDocSafe((string)(ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumns].Value)).SelectNodes(@"properties/referenceColumn");

                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

                // Both strings grow together in the first loop and are written only when full
                // cache is not used.
                string paramReferenceCols = string.Empty;
                string paramSqlWhere = string.Empty;

                foreach (XmlElement referenceColumn in referenceColumns)
                {
                    string referenceColumnName = referenceColumn.GetAttribute("name");

                    // A reference column with no dynamic column of the same name does not become a
                    // join input here, but the second loop may still add it as an output.
                    IDTSOutputColumn100 dynamicColumn = dynamicColumns.Find(referenceColumnName);
                    if (dynamicColumn == null)
                        continue;

                    // Create a lookup column
                    IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn);

                    IDTSCustomProperty100 customProperty = inputColumn.CustomPropertyCollection.New();
                    customProperty.Name = CustomPropertyNames.ReferenceColumnName;
                    customProperty.Value = referenceColumnName; //<== setting column name

                    // The JoinToReferenceColumn property is created without a value being set
                    // here.
                    inputColumn.CustomPropertyCollection.New().Name = CustomPropertyNames.JoinToReferenceColumn;

                    // Construct a reference columns string for the column-object mapping
                    if (!string.IsNullOrEmpty(paramSqlWhere))
                        paramSqlWhere += " AND ";
                    // For dynamic columns A (ID 12) and B (ID 15), this gives "#12;#15;" and
                    // "[refTable].[A] = ? AND [refTable].[B] = ?". Unlike SetupThunk, it uses the
                    // column ID rather than the lineage ID.
                    paramReferenceCols += string.Format("#{0};", dynamicColumn.ID);
                    paramSqlWhere += string.Format(Consts.ParamSql_1P, EscapeIdentifier(referenceColumnName));
                }

                // Set the parameterized reference command unless the full cache is used
                if (!IsFullCache())
                {
                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceTableVariable].Value = paramReferenceCols;
                    // The variable's SQL becomes the subquery that the per-column parameters
                    // filter.
                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumnsSelection].Value = string.Format(Consts.RefTableSql_2P, referenceVariable, paramSqlWhere);
                }

                // Add the remaining reference columns to the output
                foreach (XmlElement referenceColumn in referenceColumns)
                {
                    string referenceColumnName = referenceColumn.GetAttribute("name");

                    // Do not add the column if it already exists as the dynamic column. The
                    // dynamic column takes precedence
                    if (dynamicColumns.Exists(referenceColumnName))
                        continue;

                    // The collection indexer throws for an unknown name, so ToString only forces
                    // the lookup. Reaching continue means the name exists, and the empty catch
                    // means it does not.
                    try
                    {
                        // Do not add the column if it already exists in the input. The
                        // input column takes precedence.
                        input.InputColumnCollection[referenceColumnName].ToString();
                        continue;
                    }
                    catch { }

                    try
                    {
                        // Also do not add the column if it already exists in the output. The
                        // output column takes precedence.
                        output.OutputColumnCollection[referenceColumnName].ToString();
                        continue;
                    }
                    catch { }

                    IDTSOutputColumn100 outputColumn = null;
                    outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = referenceColumnName;
                    // The type is parsed from the XML attributes. An unknown enum name or a
                    // non-numeric length, precision, scale or code page makes Enum.Parse or
                    // int.Parse throw and stops Setup.
                    SetColumnType(
                        referenceColumnName,
                        (DataType)Enum.Parse(typeof(DataType), referenceColumn.GetAttribute("dataType")),
                        int.Parse(referenceColumn.GetAttribute("length")),
                        int.Parse(referenceColumn.GetAttribute("precision")),
                        int.Parse(referenceColumn.GetAttribute("scale")),
                        int.Parse(referenceColumn.GetAttribute("codePage")));

                    // CopyFromReferenceColumn names the reference column whose value fills this
                    // output.
                    IDTSCustomProperty100 customProperty = outputColumn.CustomPropertyCollection.New();
                    customProperty.Name = "CopyFromReferenceColumn";
                    customProperty.Value = referenceColumnName;

                    // Keep the dynamic columns
                    dynamicColumns.Add(outputColumn);

                    // Notify
                    OnColumnAdded(output.Name, outputColumn);
                }
            }

            /// <summary>
            /// Builds the initial reference metadata only when ReferenceColumns is empty, and
            /// returns true only in that case. Otherwise it changes nothing and returns false.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = false;

                if (string.IsNullOrEmpty(ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumns].Value.ToString()))
                {
                    result = true;

                    string outputMetadata = string.Empty;
                    string reference = string.Empty;
                    string paramReferenceCols = string.Empty;
                    string paramSqlWhere = string.Empty;

                    // Use input xml columns
                    foreach (IDTSInputColumn100 column in GetInput().InputColumnCollection)
                    {
                        // Every input column is described in the XML, selected from refTable and
                        // used as a join parameter through its lineage ID.
                        outputMetadata += string.Format(
                            Consts.ReferenceCol_6P,
                            column.Name,
                            column.DataType,
                            column.Length,
                            column.Precision,
                            column.Scale,
                            column.CodePage);

                        // The separators go in only after the first input column. Both lists gain
                        // exactly one entry per input column, so one check serves both.
                        if (!string.IsNullOrEmpty(reference))
                        {
                            reference += ", ";
                            paramSqlWhere += " AND ";
                        }
                        reference += string.Format("[refTable].[{0}]", EscapeIdentifier(column.Name));
                        paramReferenceCols += string.Format("#{0};", column.LineageID);
                        paramSqlWhere += string.Format(Consts.ParamSql_1P, EscapeIdentifier(column.Name));
                    }

                    // Use output xml columns
                    foreach (IDTSOutputColumn100 column in GetOutput().OutputColumnCollection)
                    {
                        // Output columns are described and selected but are not join parameters,
                        // so paramSqlWhere and paramReferenceCols stay unchanged.
                        outputMetadata += string.Format(
                            Consts.ReferenceCol_6P,
                            column.Name,
                            column.DataType,
                            column.Length,
                            column.Precision,
                            column.Scale,
                            column.CodePage);

                        if (!string.IsNullOrEmpty(reference))
                            reference += ", ";
                        reference += string.Format("[refTable].[{0}]", EscapeIdentifier(column.Name));
                    }

                    //If no input/output columns exist, create a temp column "Reference"
                    if (string.IsNullOrEmpty(outputMetadata))
                    {
                        // With no columns at all, a DT_WSTR column named "Reference" of length 250
                        // stands in as both the selected column and the single join parameter. Its
                        // ID is read before AddColumn makes it an input.
                        outputMetadata = string.Format(Consts.ReferenceCol_6P, "Reference", DataType.DT_WSTR, 250, 0, 0, 0);
                        reference = string.Format("[refTable].[{0}]", "Reference");
                        paramReferenceCols += string.Format("#{0};", GetDynamicColumns().Get("Reference").ID);
                        paramSqlWhere += string.Format(Consts.ParamSql_1P, "Reference");

                        // Add "Reference" DynamicColumn
                        AddColumn("Reference");
                    }

                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumns].Value =
                        string.Format(@"<properties>{0}</properties>", outputMetadata);

                    // For inputs A and B and output C, this gives "SELECT [refTable].[A],
                    // [refTable].[B], [refTable].[C] FROM refTable".
                    string sqlCommand = string.Format("SELECT {0} FROM refTable", reference);
                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.SqlCommand].Value = sqlCommand;

                    // Set the parameterized reference command unless the full cache is used
                    if (!IsFullCache())
                    {
                        ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceTableVariable].Value = paramReferenceCols;
                        ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumnsSelection].Value =
                            string.Format(Consts.RefTableSql_2P, sqlCommand, paramSqlWhere);
                    }
                }

                return result;
            }

            protected override void Restore()
            {
                // Do nothing if no dynamic columns found.
                // <= So, this component just acts as a pass through if no
                // dynamic columns are found
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                // With no dynamic columns, the properties and columns are left untouched.
                if (dynamicColumns.Count == 0)
                    return;

                // Clear the custom properties
                ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumns].Value = string.Empty;
                ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.SqlCommand].Value = string.Empty;
                // The two parameter properties are set only without full cache, so they are
                // cleared under the same condition.
                if (!IsFullCache())
                {
                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceTableVariable].Value = string.Empty;
                    ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.ReferenceColumnsSelection].Value = string.Empty;
                }

                //Get the input and output columns
                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // Remove dynamic column from input
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; --i)
                {
                    // The loop walks the indexes backwards, so removing a column does not shift
                    // the indexes still to be visited.
                    IDTSInputColumn100 column = input.InputColumnCollection[i];
                    if (!dynamicColumns.Exists(column.Name))
                        continue;

                    RemoveColumn(column.Name);
                }

                // Remove dynamic column from output
                foreach (IDTSOutputColumn100 outputColumn in dynamicColumns)
                    if ((DynamicComponent)(outputColumn.CustomPropertyCollection[CustomPropertyNames.OwnerComponent].Value) == this)
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
            }

            public override void AddColumn(string dynamicName)
            {
                // Get retrieves the dynamic column by name, and UseDynamicColumn turns it into an
                // input column. The returned input column is not used.
                IDTSOutputColumn100 column = GetDynamicColumns().Get(dynamicName);
                UseDynamicColumn(column);
            }

            public override void RemoveColumn(string dynamicName)
            {
                IDTSInput100 input = GetInput();
                // The input column is found by name and then removed by ID; an unknown name makes
                // the indexer throw.
                IDTSInputColumn100 column = input.InputColumnCollection[dynamicName];
                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }

            private bool IsFullCache()
            {
                // A CacheType of 0 counts as full cache, and any other value counts as not full
                // cache.
                return Convert.ToInt32(ComponentMetaData.CustomPropertyCollection[CustomPropertyNames.CacheType].Value) == 0;
            }

            private static string EscapeIdentifier(string name)
            {
                // Closing brackets are doubled so that the name can sit inside [ ]; for example
                // "x]y" becomes "x]]y". Null returns null.
                return name == null ? null : name.Replace("]", "]]");
            }
            #endregion
        }
    }
}
