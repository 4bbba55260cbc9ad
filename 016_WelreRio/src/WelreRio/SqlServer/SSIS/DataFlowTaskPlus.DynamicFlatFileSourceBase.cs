using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Linq;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.VSTAHelper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using CookComputing.XmlRpc;

using WelreRio.SQLServer.SSIS.Jobs;
using WelreRio.SQLServer.SSIS.Jobs.ImportExport;

using Process = System.Diagnostics.Process;
using WelreRio.SQLServer.SSIS.Addons;
using WelreRio.SQLServer.SSIS.Designer;
using WelreRio.SQLServer.SSIS.TransformApi;
using System.Collections.Generic;
using System.Collections;
using WelreRio.Core;
using WelreRio.SQLServer.SSIS.ComponentUI;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SQLServer.SSIS.Themes;
using WelreRio.SQLServer.SSIS.ExpFunctions;
using System.Data;
using System.Data.Odbc;
using WelreRio.SQLServer.SSIS.Parameters;
using Cozy.Data;
using System.Text.RegularExpressions;
using WelreRio.SQLServer.SSIS.Jobs.Messaging;
#if !OLD_SQLSERVER
using WelreRio.Extensions;
using Microsoft.SqlServer.Management.IntegrationServices;
#endif
#if !NO_LANGUAGE_SERVER
using WelreRio.LanguageServer;
#endif

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal abstract partial class DynamicFlatFileSourceBase : DynamicSourceComponent
        {
            internal static class Consts
            {
                public const string IsColDelimVariable = "IsColumnDelimiterVariable";
                public const string ColumnDelimiter = "ColumnDelimiter";
                public const string IsColsCountVariable = "IsColumnsCountVariable";
                public const string ColumnsCount = "ColumnsCount";
                public const string IsColWidthVariable = "IsColumnWidthVariable";
                public const string ColumnWidth = "ColumnWidth";
            }

            public override void Setup()
            {
                CloneConnection();

                PrepareDynamicMetadata();

                IDTSOutput100 output = GetOutput();
                string[] cols = GetSourceColumns(output.ID);
                if (cols.Length == 0)
                    return;

                ConnectionManager connection = ConnectionManager;

                int cols_n = cols.Length;

                IDTSConnectionManagerFlatFileColumns100 connectionColumns = FlatFileConnectionManagerUtils.GetColumns(connection);

                if (DynamicFlatFileUtils.IsDelimited(connection))
                {
                    string colDelm = Convert.ToString(HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable) ?
                        GetVariable((string)GetProperty(Consts.ColumnDelimiter)) : GetProperty(Consts.ColumnDelimiter));

                    colDelm = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(colDelm));

                    string rowDelm = DynamicFlatFileUtils.GetRowDelimiter(connection);
                    if (string.IsNullOrEmpty(rowDelm))
                        rowDelm = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(connection);

                    int maximumWidth = 250;

                    if (connectionColumns.Count > 0)
                    {
                        IDTSConnectionManagerFlatFileColumn100 lastCol = connectionColumns[connectionColumns.Count - 1];
                        lastCol.ColumnDelimiter = colDelm;
                        if (lastCol.MaximumWidth > 0)
                            maximumWidth = lastCol.MaximumWidth;
                    }

                    for (int i = 0; i < cols_n; i++)
                    {
                        string columnName = cols[i];
                        IDTSConnectionManagerFlatFileColumn100 fcol = connectionColumns.Add();
                        ((IDTSName100)fcol).Name = columnName;
                        fcol.ColumnType = "Delimited";
                        fcol.ColumnDelimiter = colDelm;
                        fcol.TextQualified = true;
                        fcol.MaximumWidth = maximumWidth;
                    }
                    connectionColumns[connectionColumns.Count - 1].ColumnDelimiter = rowDelm;
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(connection))
                {
                    int[] colWidths = GetColumnWidthList(cols_n);
                    for (int i = 0; i < cols_n; i++)
                    {
                        string columnName = cols[i];
                        IDTSConnectionManagerFlatFileColumn100 fcol = connectionColumns.Add();
                        ((IDTSName100)fcol).Name = columnName;
                        fcol.ColumnType = "FixedWidth";
                        fcol.ColumnWidth = colWidths[i];
                        fcol.TextQualified = true;
                    }
                }
#if !OLD_SQLSERVER
                else if (DynamicFlatFileUtils.IsRaggedRight(connection))
                {
                    int[] colWidths = GetColumnWidthList(cols_n);

                    string rowDelm = DynamicFlatFileUtils.GetRowDelimiter(connection);
                    if (string.IsNullOrEmpty(rowDelm))
                    {
                        IDTSConnectionManagerFlatFileColumn100 lastCol = connectionColumns[connectionColumns.Count - 1];
                        rowDelm = lastCol.ColumnDelimiter;
                        lastCol.ColumnDelimiter = string.Empty;
                        lastCol.ColumnType = "FixedWidth";
                        lastCol.ColumnWidth = colWidths[0];
                    }
                    
                    for (int i = 0; i < cols_n; i++)
                    {
                        string columnName = cols[i];
                        IDTSConnectionManagerFlatFileColumn100 fcol = connectionColumns.Add();
                        ((IDTSName100)fcol).Name = columnName;
                        fcol.ColumnType = "FixedWidth";
                        fcol.ColumnWidth = colWidths[i];
                        fcol.TextQualified = true;
                    }
                    IDTSConnectionManagerFlatFileColumn100 last_fcol = connectionColumns[connectionColumns.Count - 1];
                    last_fcol.ColumnType = "Delimited";
                    last_fcol.ColumnDelimiter = rowDelm;
                }
#endif

                base.Setup();

                fxd = cols;

                SetSourceColumns(output.ID, FilterSource(cols));
            }

            public override void SetColumnType(string name, DataType type, int meta_1, int meta_2, int meta_3, int meta_4)
            {
                IDTSConnectionManagerFlatFileColumns100 connectionColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);

                if (connectionColumns.Count > 0 && !string.IsNullOrEmpty(fxc))
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 column = output.OutputColumnCollection[name];
                    IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);
                    IDTSConnectionManagerFlatFileColumn100 flatFileColumn = connectionColumns[externalColumn.Name];

                    if (meta_1 == 250)
                    {
                        if (flatFileColumn.ColumnWidth != 0)
                            meta_1 = flatFileColumn.ColumnWidth;
                        else if (flatFileColumn.MaximumWidth != 0)
                            meta_1 = flatFileColumn.MaximumWidth;
                    }

                    flatFileColumn.DataType = type;
                    flatFileColumn.MaximumWidth = meta_1;
                    flatFileColumn.DataPrecision = meta_2;
                    flatFileColumn.DataScale = meta_3;
                }

                base.SetColumnType(name, type, meta_1, meta_2, meta_3, meta_4);
            }

            public override void AddColumn(string name)
            {
                base.AddColumn(name);

                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 sourceColumn = output.OutputColumnCollection[name];

                IDTSCustomProperty100 ignoreInChanges = sourceColumn.CustomPropertyCollection.New();
                ignoreInChanges.Name = "IgnoreInChanges";
                ignoreInChanges.Value = false;

                IDTSCustomProperty100 ignoreInChangesError = sourceColumn.CustomPropertyCollection.New();
                ignoreInChangesError.Name = "IgnoreInChangesError";
                ignoreInChangesError.Value = false;
            }

            public override void RemoveColumn(string name)
            {
                if (fxd.Length != 0)
                    return;

                if (!string.IsNullOrEmpty(fxc))
                    FlatFileConnectionManagerUtils.GetColumns(ConnectionManager).Remove(name);

                base.RemoveColumn(name);
            }

            protected override void Restore()
            {
                SetSourceColumns(GetOutput().ID, fxd);

                fxd = new string[0];

                base.Restore();

                RestoreConnection();
            }

            void CloneConnection()
            {
                ConnectionManager cm1 = ConnectionManager;
                string id = Connections.Add(cm1.CreationName);
                ConnectionManager cm2 = Utils.GetConnectionManager(id);
                try
                {
                    DynamicFlatFileUtils.CopyConnection(cm1, cm2);
                    fxc = cm1.ID;
                    ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = cm2.ID;
                }
                catch
                {
                    Connections.Remove(cm2.ID);
                    throw;
                }
            }

            void RestoreConnection()
            {
                if (string.IsNullOrEmpty(fxc))
                    return;

                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = fxc;
                fxc = string.Empty;
            }

            void PrepareDynamicMetadata()
            {
                IDTSOutput100 output = GetOutput();
                Hashtable cols = GetExistingColumns(output.OutputColumnCollection);

                IDTSCustomProperty100 colNamesCustomProp = ComponentMetaData.CustomPropertyCollection.FindByName(CustomPropertyNames.ColumnNamesProperty);
                if (colNamesCustomProp != null)
                {
                    string colNames = Convert.ToString(colNamesCustomProp.Value);
                    if (!string.IsNullOrEmpty(colNames))
                        cols.Remove(colNames);
                }

                ConnectionManager cm = ConnectionManager;
                IDTSConnectionManagerFlatFileColumns100 connectionColumns = FlatFileConnectionManagerUtils.GetColumns(cm);

                DynamicFlatFileUtils.VerifyColumnsMetadata(cols, connectionColumns);

                string[] names = null;

                if (DynamicFlatFileUtils.IsDelimited(cm))
                {
                    string[] delimiters = DynamicFlatFileUtils.GuessDelimiters(cm);

                    string colDelm = Convert.ToString(HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable) ? 
                        GetVariable((string)GetProperty(Consts.ColumnDelimiter)) : GetProperty(Consts.ColumnDelimiter));

                    colDelm = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(colDelm));
                    if (string.IsNullOrEmpty(colDelm))
                        colDelm = delimiters[0];

                    WriteLog(string.Format(Res.DataFlowTaskPlus.FlatFileColumnDelimeter, FlatFileConnectionManagerUtils.DelimiterToReadable(colDelm)));

                    string rowDelm = DynamicFlatFileUtils.GetRowDelimiter(cm);
                    if (string.IsNullOrEmpty(rowDelm))
                        rowDelm = delimiters[1];
                    if (string.IsNullOrEmpty(rowDelm))
                        rowDelm = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(cm);

                    connectionColumns[connectionColumns.Count - 1].ColumnDelimiter = rowDelm;

                    WriteLog(string.Format(Res.DataFlowTaskPlus.FlatFileRowDelimeter, FlatFileConnectionManagerUtils.DelimiterToReadable(rowDelm)));

                    names = DynamicFlatFileUtils.ParseFirstRowColumnsFromDelimitedFile(cm, rowDelm, colDelm);
                    if (names.Length == 0)
                        FireWarning(Res.DataFlowTaskPlus.DynamicColumnsNotFound);

                    int names_n = names.Length; 
                    for (int i = 0; i < names_n; i++)
                        names[i] = names[i].Trim();

                    if (!FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(cm))
                    {
                        for (int i = 0; i < names_n; i++)
                        {
                            string columnName = string.Format(Res.DataFlowTaskPlus.FixedWidthColumn_1P, i);
                            names[i] = columnName;
                        }
                    }
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(cm) || DynamicFlatFileUtils.IsRaggedRight(cm))
                {
                    int cols_count = Convert.ToInt32(!HasProperty(Consts.IsColsCountVariable) || (bool)GetProperty(Consts.IsColsCountVariable) ? 
                        GetVariable((string)GetProperty(Consts.ColumnsCount)) : GetProperty(Consts.ColumnsCount));

                    names = new string[cols_count];

                    if (FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(cm))
                    {
                        int[] colWidths = GetColumnWidthList(cols_count);

                        names = new string[cols_count];

                        string[] rowFields = DynamicFlatFileUtils.ParseFirstRowColumnsFromDelimitedFile(cm, DynamicFlatFileUtils.GetHeaderRowDelimiter(cm), string.Empty);
                        string row = (rowFields.Length > 0 ? rowFields[0] : null) ?? string.Empty;
                        if (string.IsNullOrEmpty(row))
                            FireWarning(Res.DataFlowTaskPlus.DynamicColumnsNotFound);

                        int x = 0;
                        for (int i = 0; i < cols_count; i++)
                        {
                            int width = Math.Min(colWidths[i], row.Length - x);
                            names[i] = row.Substring(x, width).Trim();
                            x += width;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < cols_count; i++)
                        {
                            string columnName = string.Format(Res.DataFlowTaskPlus.FixedWidthColumn_1P, i);
                            names[i] = columnName;
                        }
                    }
                }
                else 
                    throw new Exception("Unsupported source ConnectionManager type");

                SetSourceColumns(output.ID, GetDifference(names, cols));
                SetSourceColumns(GetErrorOutput().ID, new string[0]);
            }

            int[] GetColumnWidthList(int count)
            {
                if (!HasProperty(Consts.ColumnWidth))
                {
                    IDTSConnectionManagerFlatFileColumns100 connectionColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    AddProperty(Consts.ColumnWidth, connectionColumns[connectionColumns.Count - 1].ColumnWidth);
                }

                return DynamicFlatFileUtils.GetColumnWidthList(Convert.ToString(HasProperty(Consts.IsColWidthVariable) && Convert.ToBoolean(GetProperty(Consts.IsColWidthVariable)) ? 
                    GetVariable((string)GetProperty(Consts.ColumnWidth)) : GetProperty(Consts.ColumnWidth)), count);
            }
        }
    
        internal sealed class DynamicFlatFileSourcePlus : DynamicFlatFileSourceBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileSource";

            public DynamicFlatFileSourcePlus(
                MainPipe pipeline,
                IDTSConnections100 runtimeConnectionCollection,
                IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 componentEvents,
                IDTSLogging100 logging,
                DynamicComponentProperties properties)
                : base(pipeline, runtimeConnectionCollection, variableDispenser, componentEvents, logging, properties) 
            {
            }
        }

        internal static class DynamicFlatFileUtils
        {
            public static void CopyConnection(ConnectionManager source, ConnectionManager target)
            {
                PropertyEnumerator i = source.Properties.GetEnumerator();
                while (i.MoveNext())
                {
                    DtsProperty property = i.Current;
                    if (property.Set && property.Name != "ConnectionString")
                    {
                        DtsProperty item = target.Properties[property.Name];
                        item.SetValue(target, property.GetValue(source));
                        item.SetExpression(target, property.GetExpression(source));
                    }
                }

                FlatFileConnectionManagerUtils.CloneColumns(source, target);
            }

            public static string GetRowDelimiter(ConnectionManager cm)
            {
                string value = cm.Properties["RowDelimiter"].GetValue(cm).ToString();
                return FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(value));
            }

            public static bool IsDelimited(ConnectionManager cm)
            {
                return ((IDTSConnectionManagerFlatFile100)cm.InnerObject).Format.Equals("DELIMITED", StringComparison.OrdinalIgnoreCase);
            }

            public static bool IsFixedWidth(ConnectionManager cm)
            {
                return ((IDTSConnectionManagerFlatFile100)cm.InnerObject).Format.Equals("FIXEDWIDTH", StringComparison.OrdinalIgnoreCase);
            }

            public static bool IsRaggedRight(ConnectionManager cm)
            {
                return ((IDTSConnectionManagerFlatFile100)cm.InnerObject).Format.Equals("RAGGEDRIGHT", StringComparison.OrdinalIgnoreCase);
            }

            public static string GetHeaderRowDelimiter(ConnectionManager cm)
            {
                string value = cm.Properties["HeaderRowDelimiter"].GetValue(cm).ToString();
                return FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(value));
            }

            public static int[] GetColumnWidthList(string str, int count)
            {
                int[] list = Array.ConvertAll(str.Split(','),
                    delegate(string s) { return Convert.ToInt32(s); });

                if (list.Length == 1 && count > 1)
                {
                    int width = list[0];
                    list = new int[count];
                    for (int i = 0; i < count; i++)
                        list[i] = width;
                }

                if (list.Length < count)
                    throw new Exception(Res.DataFlowTaskPlus.TooFewCols);

                return list;
            }

            public static void VerifyColumnsMetadata(Hashtable cols, IDTSConnectionManagerFlatFileColumns100 connectionColumns)
            {
                if (cols.Count != connectionColumns.Count)
                    throw new Exception(Res.DataFlowTaskPlus.FlatFileColumnsMismatch);

                foreach (IDTSConnectionManagerFlatFileColumn100 cmCol in connectionColumns)
                {
                    string name = ((IDTSName100)cmCol).Name;
                    if (!cols.Contains(name))
                        throw new Exception(Res.DataFlowTaskPlus.FlatFileColumnsMismatch);
                }
            }

            public static string[] GuessDelimiters(ConnectionManager cm)
            {
                FlatFileParser parser = new FlatFileParser();
                parser.ConnectionManager = cm;

                bool colNamesFirDataRow = FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(cm);
                FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(cm, false);
                try
                {
                    string rowDelimiter, colDelimiter;
                    parser.GuessDelimiters(out colDelimiter, out rowDelimiter);
                    return new string[] { colDelimiter, rowDelimiter };
                }
                finally
                {
                    FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(cm, colNamesFirDataRow);
                }
            }

            public static string[] ParseFirstRowColumnsFromDelimitedFile(ConnectionManager cm, string rowDelimiter, string colDelimiter)
            {
                FlatFileParser parser = new FlatFileParser();
                parser.ConnectionManager = cm;
                return parser.ParseFirstRowColumnsFromDelimitedFile(rowDelimiter, colDelimiter);
            }
        }
    
        internal sealed partial class DynamicFuzzyGrouping : DynamicTransformComponent
        {
            public const string Clsid = "{2FC2630D-4783-46BA-94C9-DE4409AE9CDA}";

            Hashtable mColumnConfiguration;

            public DynamicFuzzyGrouping(
                MainPipe pipeline,
                IDTSConnections100 runtimeConnectionCollection,
                IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 componentEvents,
                IDTSLogging100 logging,
                DynamicComponentProperties properties)
            :
                base(pipeline, runtimeConnectionCollection, variableDispenser, componentEvents, logging, properties)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                mColumnConfiguration = GetColumnConfiguration();

                foreach (IDTSOutputColumn100 outCol in dynamicColumns)
                    AddColumn(outCol.Name);

                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                InitializeConnections();

                ((IDTSDesigntimeComponent100)wrapper).AcquireConnections(null);
                try
                {
                    ((IDTSDesigntimeComponent100)wrapper).Validate();
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
                }
                finally
                {
                    ((IDTSDesigntimeComponent100)wrapper).ReleaseConnections();
                    CloseConnections();
                }
            }

            public override bool SetupThunk()
            {
                bool removeThunk = false;

                base.SetupThunk();

                if (GetInput().InputColumnCollection.Count == 0)
                {
                    removeThunk = true;

                    string colName = "unid";
                    ((DynamicComponent)GetDynamicColumns().Get(colName)
                        .CustomPropertyCollection["Thunk"].Value).SetColumnType(colName, DataType.DT_WSTR, 250, 0, 0, 0);

                    Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    config["Passthrough"] = colName;

                    mColumnConfiguration = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    mColumnConfiguration[colName] = config;

                    AddColumn(colName);
                }

                return removeThunk;
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 col = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(col.Name))
                        RemoveColumn(col.Name);
                }
            }

            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 dynamicOutputColumn = GetDynamicColumns().Get(name);

                IDTSInputColumn100 dynamicInputColumn = UseDynamicColumn(dynamicOutputColumn);

                IDTSOutputColumn100 outputColumn = CreateOutputColumn(name);
                outputColumn.SetDataTypeProperties(
                    dynamicInputColumn.DataType,
                    dynamicInputColumn.Length,
                    dynamicInputColumn.Precision,
                    dynamicInputColumn.Scale,
                    dynamicInputColumn.CodePage);

                outputColumn.CustomPropertyCollection["FuzzyGroupingOutputType"].Value = 5;

                outputColumn.CustomPropertyCollection["FuzzyGroupingInputColumnLineageID"].Value = dynamicInputColumn.LineageID;

                IDTSOutput100 output = GetOutput();
                Hashtable config = (Hashtable)mColumnConfiguration[dynamicOutputColumn.Name];
                if (config == null)
                {
                    ConfigureInputColumn(dynamicInputColumn, new Hashtable());
                    OnColumnAdded(output.Name, outputColumn);
                }
                else
                {
                    ConfigureInputColumn(dynamicInputColumn, config);

                    if (config.Contains("OutputName"))
                        outputColumn.Name = (string)config["OutputName"];

                    OnColumnAdded(output.Name, outputColumn);

                    IDTSOutputColumn100 dynamicOutputColumn2 = null;

                    string outputName2 = string.Format("{0}_clean", dynamicOutputColumn.Name);
                    if (config.Contains("CleaningOutputName"))
                        outputName2 = (string)config["CleaningOutputName"];

                    dynamicOutputColumn2 = CreateOutputColumn(outputName2);
                    dynamicOutputColumn2.SetDataTypeProperties(
                        dynamicInputColumn.DataType,
                        dynamicInputColumn.Length,
                        dynamicInputColumn.Precision,
                        dynamicInputColumn.Scale,
                        dynamicInputColumn.CodePage);
                    dynamicOutputColumn2.CustomPropertyCollection["FuzzyGroupingOutputType"].Value = 6;
                    dynamicOutputColumn2.CustomPropertyCollection["FuzzyGroupingInputColumnLineageID"].Value = dynamicInputColumn.LineageID;

                    OnColumnAdded(output.Name, dynamicOutputColumn2);

                    string outputName3 = string.Format("{0}_score", dynamicOutputColumn.Name);
                    if (config.Contains("ScoreOutputName"))
                        outputName3 = (string)config["ScoreOutputName"];

                    dynamicOutputColumn2 = CreateOutputColumn(outputName3);
                    dynamicOutputColumn2.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                    dynamicOutputColumn2.CustomPropertyCollection["FuzzyGroupingOutputType"].Value = 4;
                    dynamicOutputColumn2.CustomPropertyCollection["FuzzyGroupingInputColumnLineageID"].Value = dynamicInputColumn.LineageID;

                    OnColumnAdded(output.Name, dynamicOutputColumn2);
                }
            }

            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];

                IDTSOutput100 output = GetOutput();
                for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSOutputColumn100 outCol = output.OutputColumnCollection[i];
                    if ((int)outCol.CustomPropertyCollection["FuzzyGroupingInputColumnLineageID"].Value == inputColumn.LineageID)
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                }

                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            void ConfigureInputColumn(IDTSInputColumn100 inputColumn, Hashtable config)
            {
                IDTSCustomProperty100 customProperty = null;

                customProperty = inputColumn.CustomPropertyCollection.New();
                customProperty.Name = "FuzzyGroupingPassThrough";
                customProperty.Value = config.Contains("Passthrough");

                customProperty = inputColumn.CustomPropertyCollection.New();
                customProperty.Name = "FuzzyGroupingMatchingType";
                customProperty.Value = 2;
                if (config.Contains("MatchingType"))
                    customProperty.Value = Convert.ToInt32(config["MatchingType"]);

                customProperty = inputColumn.CustomPropertyCollection.New();
                customProperty.Name = "FuzzyGroupingWeightAgainstTSQL";
                customProperty.Value = 0;
                if (config.Contains("WeightAgainstTSQL"))
                    customProperty.Value = Convert.ToInt32(config["WeightAgainstTSQL"]);

                customProperty = inputColumn.CustomPropertyCollection.New();
                customProperty.Name = "FuzzyGroupingWeightAgainstSSIS";
                customProperty.Value = 0f;
                if (config.Contains("FuzzyGroupingWeightAgainstSSIS"))
                    customProperty.Value = Convert.ToSingle(config["FuzzyGroupingWeightAgainstSSIS"]);

                customProperty = inputColumn.CustomPropertyCollection.New();
                customProperty.Name = "FuzzyGroupingSimilarityThreshold";
                customProperty.Value = 1;
                if (config.Contains("FuzzyGroupingSimilarityThreshold"))
                    customProperty.Value = Convert.ToInt32(config["FuzzyGroupingSimilarityThreshold"]);
            }

            IDTSOutputColumn100 CreateOutputColumn(string name)
            {
                IDTSOutput100 output = GetOutput();

                IDTSOutputColumn100 column = output.OutputColumnCollection.New();
                column.Name = name;
                
                IDTSCustomProperty100 customPropertyEndsWith100 = column.CustomPropertyCollection.New();
                customPropertyEndsWith100.Name = "FuzzyGroupingOutputType";
                customPropertyEndsWith100.Value = 0;

                IDTSCustomProperty100 customPropertyEndsWith101 = column.CustomPropertyCollection.New();
                customPropertyEndsWith101.Name = "FuzzyGroupingInputColumnLineageID";
                customPropertyEndsWith101.Value = -1;

                DynamicComponent.ListColumns dynamicColumns = (DynamicComponent.ListColumns)(((DynamicComponent)this).DynamicColumns)[output.ID];
                if (dynamicColumns == null)
                {
                    dynamicColumns = new DynamicComponent.ListColumns();
                    ((DynamicComponent)this).DynamicColumns[output.ID] = dynamicColumns;
                }
                dynamicColumns.Add(column);

                return column;
            }
        }
    }
}
