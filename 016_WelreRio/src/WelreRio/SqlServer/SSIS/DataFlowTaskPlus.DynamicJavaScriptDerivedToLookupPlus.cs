/*
 * Adapters nested in DataFlowTaskPlus rewrite the metadata of SSIS pipeline components around
 * columns that are only known at run time. The lookup adapters share a three-step cycle.
 * SetupThunk writes placeholder "DynamicColumnsDummy" metadata when no configuration exists yet.
 * Setup removes that placeholder and builds real columns and properties from XML or hashtable
 * configuration. Restore removes what the dynamic columns added. State lives in the component's
 * custom properties and in the per-input or per-output dynamic column lists returned by
 * GetDynamicColumns. The JSON destination instead links each dynamic input column to an external
 * metadata column, creating one when the destination has no real external columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal sealed partial class DynamicJavaScriptDerived : DynamicScriptComponentBase
        {
            /// <summary>
            /// Reads the entry stored under name and turns an empty string into null; any other
            /// value, including non-string ones, is returned as is. A key that is absent comes back
            /// as null from the Hashtable indexer. Example: "" gives null, "abc" gives "abc".
            /// </summary>
            object Hashtable2Dictionary(Hashtable hashtable, string name)
            {
                object v = hashtable[name];
                if (v is string && string.IsNullOrEmpty((string)v))
                    v = null;
                return v;
            }

            #region Inner class "Consts"

            /// <summary>
            /// Key names for a derived-column configuration: the custom property that holds it, and
            /// the attribute names that describe one result column.
            /// </summary>
            internal static class Consts
            {
                /// <summary>
                /// Name of the custom property whose value is the configuration document.
                /// </summary>
                public const string DerivedConfigVariable = "DerivedConfigurationVariable";

                /// <summary>
                /// Attribute names for a row: result column name, expression, and the column's type
                /// settings.
                /// </summary>
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigExpression = "Expression";
                public const string ConfigDataType = "DataType";
                public const string ConfigLength = "Length";
                public const string ConfigPrec = "Precision";
                public const string ConfigScale = "Scale";
                public const string ConfigCodePage = "CodePage";
            }

            #endregion

        }

        #region Inner class "DynamicJsonDestination"

        /// <summary>
        /// Destination adapter that maps each dynamic column to an input column and ties it to an
        /// external metadata column of the same mapped name.
        /// </summary>
        internal sealed class DynamicJsonDestination : DynamicCompositeDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.JsonDestination";

            /// <summary>
            /// Three-state cache: null means the external metadata has not been examined in this
            /// setup pass; after the first AddColumn it holds whether the destination lacks real
            /// external columns.
            /// </summary>
            bool? noExternalColumns = null;

            public DynamicJsonDestination(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
				: base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }

            public override void Setup()
            {
                // Cleared before base.Setup so each pass re-examines the external columns; without
                // this, a decision from an earlier pass would be reused after the schema changed.
                noExternalColumns = null;
                base.Setup();
            }

            protected override void AddColumn(IDTSInput100 input, string dynamicName)
            {
                if (noExternalColumns == null)
                {
                    IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection = input.ExternalMetadataColumnCollection;
                    // True when there are no external columns, or exactly one named
                    // DynamicColumnsDummy. Example: a single column "DynamicColumnsDummy" gives
                    // true; a single column "Id" gives false, so existing columns are matched
                    // rather than created.
                    noExternalColumns = (externalMetadataColumnCollection.Count == 0 || (externalMetadataColumnCollection.Count == 1 && externalMetadataColumnCollection[0].Name == "DynamicColumnsDummy"));
                }

                // The mapped name can differ from the dynamic name; it is used both as the input
                // column's name and as the key for finding the external column.
                string column = GetMappedName(input, dynamicName);
                IDTSOutputColumn100 sourceColumn = GetDynamicColumns(input.ID).Get(dynamicName);
                IDTSInputColumn100 destColumn = UseDynamicColumn(sourceColumn, input);
                destColumn.Name = column;

                // With real external columns, linking is by name only; when no external column has
                // that name, the input column is left unlinked.
                if (!noExternalColumns.Value)
                {
                    IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection.FindByName(column);
                    if (externalMetadataColumn != null)
                    {
                        // An external column links to one input column, so the previous input
                        // column's back reference is cleared before the link is moved to the new
                        // one.
                        if (externalMetadataColumn.MappedColumnID != 0)
                            input.InputColumnCollection.GetObjectByID(externalMetadataColumn.MappedColumnID).ExternalMetadataColumnID = 0;
                        externalMetadataColumn.MappedColumnID = destColumn.ID;
                        destColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                    }
                }
                else
                {
                    // Without real external columns, one is created per dynamic column, with type,
                    // length, precision and scale copied from the source column so the destination
                    // schema mirrors upstream.
                    IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection.New();
                    externalMetadataColumn.Name = column;
                    externalMetadataColumn.DataType = sourceColumn.DataType;
                    externalMetadataColumn.Length = sourceColumn.Length;
                    externalMetadataColumn.Precision = sourceColumn.Precision;
                    externalMetadataColumn.Scale = sourceColumn.Scale;
                    externalMetadataColumn.MappedColumnID = destColumn.ID;
                    destColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                }
            }
        }

        #endregion

        #region Inner class "DynamicJsonSource"

        /// <summary>
        /// Source adapter that adds no behaviour of its own; everything comes from
        /// DynamicCompositeSource.
        /// </summary>
        internal sealed class DynamicJsonSource : DynamicCompositeSource
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.JsonSource";

            public DynamicJsonSource(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
				: base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }
        }

        #endregion

        #region Inner class "DynamicLookup"

        /// <summary>
        /// Adapter for the lookup component identified by Clsid; it derives the reference query and
        /// the join-column list from the derived-column configuration.
        /// </summary>
        internal sealed class DynamicLookup : DynamicTransformComponent
        {
            public const string Clsid = "{EDED6488-9C19-496D-9F1D-99E1DB55AF77}";

            public DynamicLookup(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }
            /// <summary>
            /// Order matters here. The thunk is removed first. The SQL command is then copied from
            /// its variable. Column counts are recorded before ReinitializeMetadata and checked
            /// after it. Only then are the configuration rows applied.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                // The property names a variable; that variable's value is the reference SQL
                // command, and it is stored as text in the component's own SqlCommandVariable
                // property.
                object sccmd = GetVariable((string) GetProperty(LookupPlus.Consts.SqlCommandVariable));
                ComponentMetaData.CustomPropertyCollection[Consts.SqlCommandVariable].Value = Convert.ToString(sccmd);

                IDTSInput100 inp = GetInput();
                int ic = inp.InputColumnCollection.Count;
                IDTSOutput100 otp = GetOutput();
                int oc = otp.OutputColumnCollection.Count;

                ReinitializeMetadata();

                // ReinitializeMetadata must not change the number of columns. Example: 3 input
                // columns before and 2 after raises an exception naming the component, the count
                // concerned, 3 and 2.
                if (inp.InputColumnCollection.Count != ic) throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, LookupPlus.Consts.InputColCount, ic, inp.InputColumnCollection.Count));
                if (otp.OutputColumnCollection.Count != oc) throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, LookupPlus.Consts.OutputColCount, oc, otp.OutputColumnCollection.Count));

                // The configuration XML is read from the DerivedConfigVariable property, and its
                // rows are selected with the ConfigRow expression.
                XmlDocument cfgDoc = Utils.LoadXmlDocSafe((string)ComponentMetaData.CustomPropertyCollection[DynamicTransformComponent.Consts.DerivedConfigVariable].Value);
                XmlNodeList cfgRows = cfgDoc.SelectNodes(DynamicTransformComponent.Consts.ConfigRow);

                DynamicComponent.ListColumns cols = GetDynamicColumns();
                string mapInp = string.Empty;
                string mapRef = string.Empty;
                // First pass: each row whose ResultColumn names a dynamic column becomes an input
                // column tagged with ReferenceColumn and PassThrough properties. mapInp gathers
                // column IDs and mapRef gathers names; the comma resource goes only into mapRef,
                // and only between entries.
                foreach (XmlElement cfgRow in cfgRows)
                {
                    string colName = cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigResultCol);
                    IDTSOutputColumn100 outp = cols.Find(colName);
                    if (outp != null)
                    {
                        IDTSInputColumn100 inpc = UseDynamicColumn(outp);
                        IDTSCustomProperty100 p1 = inpc.CustomPropertyCollection.New();
                        p1.Name = ColProps.ReferenceColumn;
                        p1.Value = colName;
                        IDTSCustomProperty100 p2 = inpc.CustomPropertyCollection.New();
                        p2.Name = ColProps.PassThrough;

                        if (!string.IsNullOrEmpty(mapRef))
                            mapRef += Res.DataFlowTaskPlus.RefQy_Comma;

                        mapInp += string.Format(Res.DataFlowTaskPlus.RefQy_Column, outp.ID);
                        mapRef += string.Format(Res.DataFlowTaskPlus.RefQy_Column, colName);
                    }
                }

                // Only when not in legacy mode are the join columns and the generated SELECT,
                // built from the SQL command and mapRef, written to the component.
                if (!UseLegacyPropNames())
                {
                    ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.LkpJoinToRefColumn].Value = mapInp;
                    ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.CustomSqlStatement].Value = string.Format(Res.DataFlowTaskPlus.RefQy_Select, sccmd, mapRef);
                }

                // add pass thru which are not referenced
                foreach (XmlElement cfgRow in cfgRows)
                {
                    // Second pass: rows whose result column is not a dynamic column get a new
                    // output column, unless an input or output column of that name already exists.
                    string colName = cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigResultCol);
                    if (!cols.Exists(colName)) // does not exist, need to be created
                    {
                        // check if does not exists in inputs/outputs
                        try
                        {
                            // try in input
                            IDTSInputColumn100 existingInput = inp.InputColumnCollection[colName];
                            // The collection indexer throws when the name is absent, so reaching
                            // continue means the column already exists and the row is skipped.
                            continue;
                        }
                        catch
                        {
                        }

                        IDTSOutputColumn100 col2 = null;

                        try
                        {
                            // then in output
                            col2 = otp.OutputColumnCollection[colName];
                            // Likewise, a name already present among the outputs skips the row.
                            continue;
                        }
                        catch
                        {
                        }

                        col2 = otp.OutputColumnCollection.New();
                        col2.Name = colName;
                        // Type settings are parsed from the row's attributes: DataType by enum
                        // name and the rest as integers. A missing or non-numeric attribute makes
                        // int.Parse throw and stops Setup.
                        SetColumnType(colName, (DataType) Enum.Parse(typeof (DataType), cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigDataType)), int.Parse(cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigLength)), int.Parse(cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigPrec)), int.Parse(cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigScale)), int.Parse(cfgRow.GetAttribute(DynamicTransformComponent.Consts.ConfigCodePage)));

                        // mark as internal prop
                        IDTSCustomProperty100 p2 = col2.CustomPropertyCollection.New();
                        // The PassThrough property, whose value is the column name, marks the
                        // output column as created from configuration.
                        p2.Name = ColProps.PassThrough;
                        p2.Value = colName;

                        // Registering the column in the dynamic list is what later lets Restore
                        // find and remove it; OnColumnAdded then notifies listeners.
                        cols.Add(col2);
                        // raise required events
                        OnColumnAdded(otp.Name, col2);
                    }
                }
            }

            /// <summary>
            /// Runs only while DerivedConfigVariable is empty. It builds a configuration and a
            /// query from the columns currently present so design time has working metadata, and
            /// returns true when it did so.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkRemoved = false;
                if (string.IsNullOrEmpty(ComponentMetaData.CustomPropertyCollection[DynamicTransformComponent.Consts.DerivedConfigVariable].Value.ToString()))
                {
                    thunkRemoved = true;

                    string cfg = string.Empty;
                    string map1 = string.Empty;
                    string map2 = string.Empty;
                    string mapAll = string.Empty;

                    // Every input column feeds four strings. cfg gets a config row. map1 gets
                    // names joined by the union resource. map2 gets IDs. mapAll gets names joined
                    // by the comma resource. Example: inputs A (ID 5) and B (ID 7) give map1 "A",
                    // union, "B"; map2 from 5 then 7; mapAll "A", comma, "B".
                    foreach (IDTSInputColumn100 inpCol in GetInput().InputColumnCollection)
                    {
                        cfg += string.Format(DynamicTransformComponent.Consts.ConfigRow, inpCol.Name, inpCol.DataType, inpCol.Length, inpCol.Precision, inpCol.Scale, inpCol.CodePage);

                        if (!string.IsNullOrEmpty(map1))
                        {
                            map1 += Res.DataFlowTaskPlus.RefQy_Union;
                            mapAll += Res.DataFlowTaskPlus.RefQy_Comma;
                        }

                        map1 += string.Format(Res.DataFlowTaskPlus.RefQy_Column, inpCol.Name);
                        map2 += string.Format(Res.DataFlowTaskPlus.RefQy_Column, inpCol.ID);
                        mapAll += string.Format(Res.DataFlowTaskPlus.RefQy_Column, inpCol.Name);
                    }

                    // Output columns go into cfg and map1 only, so they appear in the SELECT but
                    // never among the join columns in map2.
                    foreach (IDTSOutputColumn100 outCol in GetOutput().OutputColumnCollection)
                    {
                        cfg += string.Format(DynamicTransformComponent.Consts.ConfigRow, outCol.Name, outCol.DataType, outCol.Length, outCol.Precision, outCol.Scale, outCol.CodePage);
                        if (!string.IsNullOrEmpty(map1))
                            map1 += Res.DataFlowTaskPlus.RefQy_Union;

                        map1 += string.Format(Res.DataFlowTaskPlus.RefQy_Column, outCol.Name);
                    }

                    // With no columns at all, a DT_NTEXT length 250 DynamicColumnsDummy
                    // placeholder is used. Its dynamic column's ID goes into map2, and AddColumn
                    // turns it into an input column.
                    if (string.IsNullOrEmpty(cfg))
                    {
                        cfg = string.Format(DynamicTransformComponent.Consts.ConfigRow, "DynamicColumnsDummy", DataType.DT_NTEXT, 250, 0, 0, 0);
                        map1 = string.Format(Res.DataFlowTaskPlus.RefQy_Column, "DynamicColumnsDummy");
                        map2 += string.Format(Res.DataFlowTaskPlus.RefQy_Column, GetDynamicColumns().Get("DynamicColumnsDummy").ID);
                        mapAll += string.Format(Res.DataFlowTaskPlus.RefQy_Column, "DynamicColumnsDummy");
                        AddColumn("DynamicColumnsDummy");
                    }

                    // The rows are wrapped by the ConfigVar format before being stored;
                    // SqlCommandVariable gets the union SELECT built from map1.
                    ComponentMetaData.CustomPropertyCollection[DynamicTransformComponent.Consts.DerivedConfigVariable].Value = string.Format(DynamicTransformComponent.Consts.ConfigVar, cfg);
                    string selectQuery = string.Format(Res.DataFlowTaskPlus.RefQy_Select2, map1);
                    ComponentMetaData.CustomPropertyCollection[Consts.SqlCommandVariable].Value = selectQuery;

                    if (!UseLegacyPropNames())
                    {
                        ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.LkpJoinToRefColumn].Value = map2;
                        ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.CustomSqlStatement].Value = string.Format(Res.DataFlowTaskPlus.RefQy_Selec3, selectQuery, mapAll);
                    }
                }
                return thunkRemoved;
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns. Otherwise it clears the query and
            /// configuration properties, removes input columns named like dynamic columns, and
            /// removes output columns this component owns.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynColumns = GetDynamicColumns();

                if (dynColumns.Count == 0)
                    return;

                ComponentMetaData.CustomPropertyCollection[DynamicTransformComponent.Consts.DerivedConfigVariable].Value = string.Empty;
                ComponentMetaData.CustomPropertyCollection[Consts.SqlCommandVariable].Value = string.Empty;

                if (!UseLegacyPropNames())
                {
                    ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.LkpJoinToRefColumn].Value = string.Empty;
                    ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.CustomSqlStatement].Value = string.Empty;
                }

                IDTSInput100 input = GetInput();
                // Walks backwards because removing a column shifts the indexes of those after it.
                for (int k = input.InputColumnCollection.Count - 1; k >= 0; k--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[k];
                    if (dynColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }

                IDTSOutput100 output = GetOutput();
                foreach (IDTSOutputColumn100 outColumn in dynColumns)
                {
                    // Only output columns whose DynamicColumnOwner is this component are removed;
                    // dynamic columns owned by other components stay.
                    if ((DynamicComponent) outColumn.CustomPropertyCollection[ColProps.DynamicColumnOwner].Value == this)
                        output.OutputColumnCollection.RemoveObjectByID(outColumn.ID);
                }
            }

            /// <summary>
            /// Makes the named dynamic column an input column of this component; Get is relied on
            /// to return it.
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 dyncol = GetDynamicColumns().Get(name);
                UseDynamicColumn(dyncol);
            }

            /// <summary>
            /// The name indexer throws when no input column has that name, so callers pass existing
            /// names.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 column = input.InputColumnCollection[name];
                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }

            /// <summary>
            /// BehaviorMode 0 selects the legacy property names. A null value also converts to 0,
            /// so an unset mode counts as legacy.
            /// </summary>
            bool UseLegacyPropNames()
            {
                return Convert.ToInt32(ComponentMetaData.CustomPropertyCollection[LookupPlus.Consts.BehaviorMode].Value) == 0;
            }

            #region Inner class "Consts"

            /// <summary>
            /// Hides the base Consts so the unqualified name inside this class reaches these
            /// values.
            /// </summary>
            new internal static class Consts
            {
                public const string SqlCommandVariable = "SqlCommandVariable";

                /// <summary>
                /// Format with six placeholders: name, data type, length, precision, scale and code
                /// page of a reference column.
                /// </summary>
                public const string ReferenceCol_6P = "<referenceColumn name=\"{0}\" dataType=\"{1}\" length=\"{2}\" precision=\"{3}\" scale=\"{4}\" codePage=\"{5}\"/>";
                /// <summary>
                /// Example: "Id" formats to "[refTable].[Id] = ?".
                /// </summary>
                public const string ParamSql_1P = "[refTable].[{0}] = ?";
                /// <summary>
                /// Wraps a query as a derived table. Example: "SELECT * FROM (q) AS refTable WHERE
                /// [refTable].[Id] = ?".
                /// </summary>
                public const string RefTableSql_2P = "SELECT * FROM ({0}) AS refTable WHERE {1}";
            }

            #endregion

        }

        #endregion

        #region Inner class "DynamicLookupPlus"

        /// <summary>
        /// Adapter that keeps its lookups as a serialized LookupsList in the
        /// ColumnConfigurationVariable property and builds them from hashtable configuration.
        /// </summary>
        internal sealed class DynamicLookupPlus : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.LookupPlus";

            public DynamicLookupPlus(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
				: base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }

            /// <summary>
            /// With no dynamic columns nothing happens. Otherwise the placeholder lookup is removed
            /// before the configured lookups are built, so the dummy does not remain among them.
            /// </summary>
            public override void Setup()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                // delete any "thunk" data
                RemoveThunkEx();

                // set lookups based on configuration
                LookupPlus.LookupsList lkpDefs = CreateLookups();
                SetLookups(lkpDefs);
            }

            public override bool SetupThunk()
            {
                bool thunkRemoved = false;

                // The base result is not used; the return value reflects only the empty-input
                // check below.
                base.SetupThunk();

                // With no input columns, a placeholder lookup is written. The dummy input column
                // is joined through the dummy query on the component's first runtime connection
                // into a DT_WSTR 250 dummy output; at least one runtime connection must exist.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    thunkRemoved = true;

                    string dummyColName = "DynamicColumnsDummy";

                    IDTSOutputColumn100 col = GetDynamicColumns().Get(dummyColName);
                    IDTSInputColumn100 inpCol = UseDynamicColumn(col);
                    LookupPlus.LookupDef lkpDef = new LookupPlus.LookupDef();
                    lkpDef.InputColumnName = inpCol.Name;
                    lkpDef.Reference = new LookupPlus.ReferenceDef();
                    lkpDef.Reference.RuntimeConnectionName = ComponentMetaData.RuntimeConnectionCollection[0].Name;
                    lkpDef.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Query;
                    lkpDef.Reference.Source = Res.DataFlowTaskPlus.DummyQuery;

                    IDTSOutputColumn100 outCol = GetOutput().OutputColumnCollection.New();
                    outCol.Name = dummyColName;
                    outCol.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);

                    lkpDef.Result = new LookupPlus.ResultDef();
                    lkpDef.Result.Name = outCol.Name;
                    lkpDef.Result.DataType = outCol.DataType;
                    lkpDef.Result.Length = outCol.Length;

                    LookupPlus.LookupsList lkpDefs = new LookupPlus.LookupsList();
                    lkpDefs.Add(lkpDef);
                    SetLookups(lkpDefs);
                }

                return thunkRemoved;
            }

            // delete everything dynamically created
            protected override void Restore()
            {
                DynamicComponent.ListColumns listColumns = GetDynamicColumns();

                if (listColumns.Count == 0)
                    return;

                // Each dynamic input column, visited backwards, loses every lookup whose input
                // name matches case-insensitively, and that lookup's result output column. The
                // column itself is then removed and the reduced list is stored again.
                LookupPlus.LookupsList lkpDefs = LookupPlus.DeserializeLookupMetadata(ComponentMetaData);

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                for (int k = input.InputColumnCollection.Count - 1; k >= 0; k--)
                {
                    IDTSInputColumn100 inputCol = input.InputColumnCollection[k];
                    if (listColumns.Exists(inputCol.Name))
                    {
                        for (int j = lkpDefs.Count - 1; j >= 0; j--)
                        {
                            LookupPlus.LookupDef lkpDef = lkpDefs[j];
                            if (lkpDef.InputColumnName.Equals(inputCol.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                // remove ouptput
                                output.OutputColumnCollection.RemoveObjectByID(output.OutputColumnCollection[lkpDef.Result.Name].ID);
                                // remove lookup
                                lkpDefs.RemoveAt(j);
                            }
                        }

                        // remove input column
                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                    }
                }

                SetLookups(lkpDefs);
            }

            public override void AddColumn(string name)
            {
                // do nothing
            }

            public override void RemoveColumn(string name)
            {
                // do nothing
            }

            /// <summary>
            /// Starts from the lookups already stored and appends new ones. Each dynamic column
            /// gets one lookup per configuration hashtable whose InputColumn matches its name
            /// case-insensitively. Example: two entries for "Cust" give two lookups and two new
            /// output columns.
            /// </summary>
            LookupPlus.LookupsList CreateLookups()
            {
                LookupPlus.LookupsList lkpDefs = LookupPlus.DeserializeLookupMetadata(ComponentMetaData);

                Hashtable[] lkps = GetConfiguration(Consts.ColConfigVariable);
                IDTSOutput100 output = GetOutput();
                // The output's entry in DynamicColumns is created when absent, so new result
                // columns always have a list to join.
                DynamicComponent.ListColumns dynColumns = (DynamicComponent.ListColumns) DynamicColumns[output.ID];
                if (dynColumns == null)
                {
                    dynColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = dynColumns;
                }
                foreach (IDTSOutputColumn100 col in GetDynamicColumns())
                {
                    foreach (Hashtable lkp in Array.FindAll(lkps, delegate(Hashtable m) { return ((string) m[Consts.ConfigInputCol]).Equals(col.Name, StringComparison.OrdinalIgnoreCase); }))
                    {
                        LookupPlus.LookupDef lkpDef = new LookupPlus.LookupDef();
                        lkpDef.InputColumnName = UseDynamicColumn(col).Name;
                        string connName = Convert.ToString(lkp[Consts.ConfigLookupConn]);
                        // A connection name that is not found falls back to the component's
                        // default ConnectionManager, and the fallback is logged.
                        ConnectionManager cm = LocateConnectionManager(connName);

                        lkpDef.Reference = new LookupPlus.ReferenceDef();
                        lkpDef.Reference.ConnectionType = cm.CreationName;
                        lkpDef.Reference.RuntimeConnectionName = LocateRuntimeConnection(cm).Name;
                        lkpDef.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Query;

                        lkpDef.Reference.Source = (string) GetConfiguration(lkp, Consts.ConfigLookupQry);
                        string resultColName = (string) GetConfiguration(lkp, Consts.ConfigResultCol);
                        // The result column's type comes from the second column the lookup query
                        // returns.
                        SsisConnection.Column rc = GetFirstColumn(cm, lkpDef.Reference.Source);

                        IDTSOutputColumn100 resultCol = output.OutputColumnCollection.New();
                        resultCol.Name = resultColName;
                        resultCol.SetDataTypeProperties(rc.DataType, rc.Length, rc.Precision, rc.Scale, rc.CodePage);
                        dynColumns.Add(resultCol);
                        OnColumnAdded(output.Name, resultCol);

                        lkpDef.Result = new LookupPlus.ResultDef();
                        lkpDef.Result.Name = resultCol.Name;
                        // Convert.ToString turns a missing OnNull or NoMatch entry into an empty
                        // string.
                        lkpDef.OnNull = Convert.ToString(lkp[Consts.ConfigOnNull]);
                        lkpDef.NoMatch = Convert.ToString(lkp[Consts.ConfigNoMatch]);

                        lkpDefs.Add(lkpDef);

                        WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicLookupCol_6P, col.Name, cm.Name, lkpDef.Reference.Source, lkpDef.Result.Name, lkpDef.OnNull, lkpDef.NoMatch));
                    }
                }
                return lkpDefs;
            }

            /// <summary>
            /// Returns the named connection manager, or the default one when the name is not found.
            /// </summary>
            ConnectionManager LocateConnectionManager(string lookupConnName)
            {
                ConnectionManager cm = GetConnectionManager(lookupConnName);
                if (cm == null)
                {
                    cm = ConnectionManager;
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDefaultManager_1P, lookupConnName));
                }
                return cm;
            }

            /// <summary>
            /// Reuses the first runtime connection bound to the manager's ID; only when none exists
            /// is a new one added under a generated unique name.
            /// </summary>
            IDTSRuntimeConnection100 LocateRuntimeConnection(ConnectionManager cm)
            {
                IDTSRuntimeConnection100 rc = null;

                foreach (IDTSRuntimeConnection100 rc1 in ComponentMetaData.RuntimeConnectionCollection)
                {
                    if (rc1.ConnectionManagerID == cm.ID)
                    {
                        rc = rc1;
                        break;
                    }
                }

                if (rc == null)
                {
                    rc = ComponentMetaData.RuntimeConnectionCollection.New();
                    rc.Name = GetUniqueRuntimeConnectionManagerName(ComponentMetaData.RuntimeConnectionCollection);
                    rc.ConnectionManagerID = cm.ID;
                }

                return rc;
            }

            /// <summary>
            /// Tries seeds 1, 2, 3 and so on until the indexer throws for the formatted name.
            /// Example: when names for 1 and 2 exist, the name for 3 is returned. Any exception
            /// counts as "name free".
            /// </summary>
            string GetUniqueRuntimeConnectionManagerName(IDTSRuntimeConnectionCollection100 conns)
            {
                string name = string.Empty;
                int seed = 1;
                while (true)
                {
                    name = string.Format(Res.DataFlowTaskPlus.Misc_AutoConnectionID, seed);
                    try
                    {
                        IDTSRuntimeConnection100 conn = conns[name];
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    seed++;
                }
                return name;
            }

            // "thunk" data used at design time prior to Setup being called
            void RemoveThunkEx()
            {
                // When no DynamicColumnsDummy input exists the indexer throws and the catch skips
                // everything else. Output columns and lookups are therefore cleared only when the
                // placeholder is present, and then every output column is removed.
                try
                {
                    IDTSInput100 input = GetInput();
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection["DynamicColumnsDummy"];
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

                    IDTSOutput100 output = GetOutput();
                    output.OutputColumnCollection.RemoveAll();

                    SetLookups(new LookupPlus.LookupsList());
                }
                catch
                { }
            }

            void SetLookups(LookupPlus.LookupsList lkpDefs)
            {
                // Every change to the lookups takes effect only when it is serialized back into
                // this property; the stored value is replaced whole.
                string metadataXml = LookupPlus.SerializeLookupMetadata(lkpDefs);
                ComponentMetaData.CustomPropertyCollection[Consts.ColConfigVariable].Value = metadataXml;
            }

            SsisConnection.Column GetFirstColumn(ConnectionManager cm, string query)
            {
                ArrayList cols = new ArrayList();

                using (SsisConnection conn = new SsisConnection())
                {
                    conn.ConnectionManager = cm;
                    // If Init fails, cols stays empty and the count check below throws with a
                    // count of 0.
                    if (conn.Init(false))
                        cols = conn.GetColumns(false, query);
                }

                // At least two columns are required because the second one is returned; the
                // message includes the count and the query.
                if (cols.Count < 2)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Res.DataFlowTaskPlus.Misc_Query, LookupPlus.Consts.NotEnoughColumns, cols.Count + Environment.NewLine + query));

                // we return the SECOND column because if returning linked fields and doing relational lookup
                // we will always return the entire row with the first column being the "linked" field value which is already known
                return (SsisConnection.Column) cols[1];
            }

            /// <summary>
            /// Keys read from each lookup configuration hashtable.
            /// </summary>
            static class Consts
            {
                public const string ColConfigVariable = "ColumnConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";
                public const string ConfigLookupConn = "LookupConnection";
                public const string ConfigLookupQry = "LookupQuery";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigOnNull = "OnNull";
                public const string ConfigNoMatch = "NoMatch";
            }
        }

        #endregion

        #region Inner class "DynamicMappingsDestination"

        internal abstract partial class DynamicMappingsDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Keeps its default enum value when neither mapping property exists.
            /// </summary>
            MandatoryMappingTypes mandatoryMappings;
            /// <summary>
            /// Loaded only in List mode; otherwise it stays null.
            /// </summary>
            ArrayList mappingsList;

            public DynamicMappingsDestination(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
                // AllExternalColumns set to true means every external column must be mapped, and
                // false means every column must be.
                if (HasProperty(Consts.AllExternalColumns))
                    mandatoryMappings = ((bool)GetProperty(Consts.AllExternalColumns)) ? MandatoryMappingTypes.AllExternalColumns : MandatoryMappingTypes.AllColumns;

                // Assigned after the AllExternalColumns check, so when both properties exist
                // MandatoryMappings wins.
                if (HasProperty(Consts.MandatoryMappings))
                    mandatoryMappings = (MandatoryMappingTypes)GetProperty(Consts.MandatoryMappings);

                // The explicit mapping list is loaded only when the mode requires one.
                if (mandatoryMappings == MandatoryMappingTypes.List)
                    mappingsList = LoadMapping();
            }
        }

        #endregion
    }
}
