/*
 * Runs a fuzzy grouping transform over input columns that are known only at run time. Setup calls
 * RemoveThunk, loads per-column configuration and calls AddColumn for each dynamic column, then
 * validates the result through a design-time instance. AddColumn turns a dynamic column into an
 * input column plus one output column, or three (grouped value, similarity and score) when it is
 * configured. SetupThunk inserts a single placeholder column when the input is empty, and Restore
 * and RemoveColumn undo the additions. Output columns point back to their input column through the
 * Input custom property, which holds its lineage ID; this is how RemoveColumn finds them.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        #region DynamicFuzzyGrouping

        internal sealed class DynamicFuzzyGrouping : DynamicTransformComponent
        {
            #region Consts

            /// <summary>
            /// Keys of a column's configuration table; each key present overrides a default in
            /// AddColumn or StoreMetaData.
            /// </summary>
            static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigMatchType = "MatchType";
                public const string ConfigNumerals = "Numerals";
                public const string ConfigMinSimilarity = "MinSimilarity";
                public const string ConfigCompFlags = "FuzzyComparisonFlags";
                public const string ConfigGroupCol = "GroupColumn";
                public const string ConfigSimCol = "SimilarityColumn";
            }

            #endregion

            public const string Clsid = "{045EB6AE-C5ED-49E8-BD21-C6696E456564}";
            /// <summary>
            /// Per-column configuration keyed by dynamic column name, with each value a Hashtable
            /// of the Consts keys. AddColumn reads it, and SetupThunk replaces it with a single
            /// entry for the thunk column.
            /// </summary>
            Hashtable config_columns;


            #region Constructor

            public DynamicFuzzyGrouping(MainPipe mainpipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
                : base(mainpipe, connections, vd, events, logging, properties)
            {
            }

            #endregion

            #region Pipeline threads

            public override void Setup()
            {
                ListColumns columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                // Remove thunk column
                RemoveThunk();

                // Must be loaded before the AddColumn calls below, which look up each column's
                // entry.
                config_columns = GetColumnConfiguration();

                foreach (IDTSOutputColumn100 outputColumn in columns)
                    AddColumn(outputColumn.Name);

                // Validate
                CManagedComponentWrapper designtimeInstance = ComponentMetaData.Instantiate();
                InitializeConnections();
                designtimeInstance.AcquireConnections(null);

                try
                {
                    designtimeInstance.Validate();
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
                }
                finally
                {
                    designtimeInstance.ReleaseConnections();

                    CloseConnections();
                }
            }

            /// <summary>
            /// Returns true when it had to add the thunk column, that is, when the input has no
            /// columns after the base setup. The thunk gets DT_WSTR of the default length and a
            /// configuration whose group column is its own name, so AddColumn creates all three
            /// outputs for it.
            /// </summary>
            public override bool SetupThunk()
            {
                bool restore = false;

                base.SetupThunk();

                IDTSInput100 input = GetInput();

                if (input.InputColumnCollection.Count == 0)
                {
                    restore = true;

                    // Add meta columns
                    string columnName = Meta.Columns.Names.Input_Thunk;
                    var columns = GetDynamicColumns();
                    var parentColumn = columns.Get(columnName);
                    var properties = (DynamicComponent)parentColumn.CustomPropertyCollection[DynamicComponent.Consts.DynamicProperties].Value;
                    properties.SetColumnType(columnName, DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0);

                    Hashtable ht = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    ht[Consts.ConfigGroupCol] = columnName;

                    config_columns = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    config_columns[columnName] = ht;

                    AddColumn(columnName);
                }

                return restore;
            }

            /// <summary>
            /// Removes every input column that matches a dynamic column, walking backwards because
            /// each removal shifts the later indexes.
            /// </summary>
            protected override void Restore()
            {
                ListColumns columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();

                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (columns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }
            }

            /// <summary>
            /// Turns a dynamic column into an input column and a main output column with the same
            /// type, pin type 5 and the input's lineage ID. With no configuration entry it stops
            /// there, storing default metadata. With an entry, the main column may be renamed to
            /// the configured group column. A similarity column (same type, pin type 6) and a DT_R4
            /// score column (pin type 4) follow it, each named from configuration or from a format
            /// of the parent name.
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 parentColumn = GetDynamicColumns().Get(name);

                IDTSInputColumn100 inputColumn = UseDynamicColumn(parentColumn);
                IDTSOutputColumn100 mainColumn = CreateOutputColumn(name);

                mainColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                mainColumn.CustomPropertyCollection[Meta.Properties.PinType].Value = 5;
                mainColumn.CustomPropertyCollection[Meta.Properties.Input].Value = inputColumn.LineageID;

                IDTSOutput100 output = GetOutput();
                // Example: parent City with the entry {GroupColumn: City_clean} gives the outputs
                // City_clean, a similarity column from SimilarityCol_1P and a score column from
                // ScoreCol_1P, both formats filled with City.
                Hashtable config_column = (Hashtable)config_columns[parentColumn.Name];

                // Default configuration
                if (config_column == null)
                {
                    StoreMetaData(inputColumn, new Hashtable());
                    OnColumnAdded(output.Name, mainColumn);
                    return;
                }

                StoreMetaData(inputColumn, config_column);

                if (config_column.Contains(Consts.ConfigGroupCol))
                    mainColumn.Name = (string)config_column[Consts.ConfigGroupCol];

                OnColumnAdded(output.Name, mainColumn);

                IDTSOutputColumn100 complementOutputColumn = null;
                string simName = string.Format(Res.DataFlowTaskPlus.SimilarityCol_1P, parentColumn.Name);

                if (config_column.Contains(Consts.ConfigSimCol))
                    simName = (string)config_column[Consts.ConfigSimCol];

                complementOutputColumn = CreateOutputColumn(simName);
                complementOutputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                complementOutputColumn.CustomPropertyCollection[Meta.Properties.PinType].Value = 6;
                complementOutputColumn.CustomPropertyCollection[Meta.Properties.Input].Value = inputColumn.LineageID;

                OnColumnAdded(output.Name, complementOutputColumn);

                string scoreName = string.Format(Res.DataFlowTaskPlus.ScoreCol_1P, parentColumn.Name);

                if (config_column.Contains(Consts.ConfigResultCol))
                    scoreName = (string)config_column[Consts.ConfigResultCol];

                complementOutputColumn = CreateOutputColumn(scoreName);
                complementOutputColumn.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                complementOutputColumn.CustomPropertyCollection[Meta.Properties.PinType].Value = 4;
                complementOutputColumn.CustomPropertyCollection[Meta.Properties.Input].Value = inputColumn.LineageID;

                OnColumnAdded(output.Name, complementOutputColumn);
            }

            /// <summary>
            /// Deletes every output column whose Input property equals the input column's lineage
            /// ID, going backwards so the indexes stay valid, and then deletes the input column
            /// itself.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                IDTSOutput100 output = GetOutput();

                for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                    if ((int)outputColumn.CustomPropertyCollection[Meta.Properties.Input].Value == inputColumn.LineageID)
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }

                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            #endregion

            #region Private methods

            /// <summary>
            /// Writes the five fuzzy grouping properties onto the input column. PassThrough is true
            /// only when a group column name is configured. Each other value keeps its default
            /// (match type 2, numerals 0, minimum similarity 0, flags 1) unless it is configured.
            /// </summary>
            void StoreMetaData(IDTSInputColumn100 inputColumn, Hashtable config_column)
            {
                IDTSCustomProperty100 prop = null;

                prop = inputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.PassThrough;
                prop.Value = config_column.Contains(Consts.ConfigGroupCol);

                prop = inputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.GroupingMatchType;
                prop.Value = 2;
                if (config_column.Contains(Consts.ConfigMatchType))
                    prop.Value = Convert.ToInt32(config_column[Consts.ConfigMatchType]);

                prop = inputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.GroupingNumerals;
                prop.Value = 0;
                if (config_column.Contains(Consts.ConfigNumerals))
                    prop.Value = Convert.ToInt32(config_column[Consts.ConfigNumerals]);

                prop = inputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.GroupingMinSimilarity;
                prop.Value = 0.0f;
                if (config_column.Contains(Consts.ConfigMinSimilarity))
                    prop.Value = Convert.ToSingle(config_column[Consts.ConfigMinSimilarity]);

                prop = inputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.GroupingFlags;
                prop.Value = 1;
                if (config_column.Contains(Consts.ConfigCompFlags))
                    prop.Value = Convert.ToInt32(config_column[Consts.ConfigCompFlags]);
            }

            /// <summary>
            /// Creates a named output column with placeholder pin type 0 and Input -1, which
            /// AddColumn overwrites. It registers the column in the dynamic column list kept for
            /// the output's ID, creating that list on first use.
            /// </summary>
            IDTSOutputColumn100 CreateOutputColumn(string name)
            {
                IDTSOutput100 output = GetOutput();

                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = name;

                IDTSCustomProperty100 prop = outputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.PinType;
                prop.Value = 0;
                prop = outputColumn.CustomPropertyCollection.New();
                prop.Name = Meta.Properties.Input;
                prop.Value = -1;

                ListColumns my_columns = (ListColumns)DynamicColumns[output.ID];

                if (my_columns == null)
                {
                    my_columns = new ListColumns();
                    DynamicColumns[output.ID] = my_columns;
                }

                my_columns.Add(outputColumn);

                return outputColumn;
            }

            #endregion
        }

        #endregion
    }
}
