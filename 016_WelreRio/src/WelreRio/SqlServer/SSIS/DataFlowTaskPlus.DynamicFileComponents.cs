/*
 * Adapts several SSIS data-flow components (export column, Excel, flat file and extensible file
 * sources and destinations) to dynamic columns, as types nested in DataFlowTaskPlus. The
 * export-column and flat-file-destination types work as a Setup/Restore pair: Setup rewrites
 * component metadata from the dynamic column list, and Restore undoes what Setup recorded. For
 * export column that metadata is input columns and their custom properties; for the flat file
 * destination it is the connection's column list. The Excel destination builds a CREATE TABLE
 * statement from its input columns. The extensible file source installs a Harmony postfix on a
 * designer validation method found in loaded assemblies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text.RegularExpressions;

using ConnectionScope = WelreRio.SqlServer.SSIS.RuntimeWrapperEx.ConnectionScope;
using NativeType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using IDTSName100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        /// <summary>
        /// Dynamic wrapper whose Setup pairs each configured dynamic column with a second input
        /// column named by its ResultColumn setting, and whose Restore removes those pairs again.
        /// </summary>
        internal sealed class DynamicExportCol : DynamicTransformComponent
        {
            /// <summary>
            /// Component type identifier, a GUID in registry form.
            /// </summary>
            public const string Clsid = "{8464CCAE-46C1-4FF4-A225-231C8F7D4F76}";

            public DynamicExportCol(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars,
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }

            public override void Setup()
            {
                // Nothing is configured when there are no dynamic columns, so Setup leaves the
                // component untouched.
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                IDTSInput100 dtsInput = GetInput();

                Hashtable mapping = GetColumnConfiguration();

                // Records result column names, compared case-insensitively, so that a dynamic
                // column already used as another column's result column is not set up a second
                // time.
                Hashtable newColumnNames = new Hashtable(StringComparer.OrdinalIgnoreCase);

                foreach (IDTSOutputColumn100 outputColumn in dynamicColumns)
                {
                    // Only dynamic columns with an entry in the column configuration are handled;
                    // the entry is a Hashtable of settings keyed by the Consts names.
                    Hashtable outputProp = (Hashtable)mapping[outputColumn.Name];
                    if (outputProp == null || newColumnNames.Contains(outputColumn.Name))
                        continue;

                    // The configured result column name must also be a dynamic column, because
                    // AddColumn looks it up in GetDynamicColumns.
                    string newColName = (string)GetConfiguration(outputProp, Consts.ConfigResultCol);

                    bool writeBOM = IsValueTrue(outputProp[Consts.ConfigBOM]);
                    bool forceTruncate = IsValueTrue(outputProp[Consts.ConfigTruncate]);
                    bool allowAppend = IsValueTrue(outputProp[Consts.ConfigAppend]);
                   
                    newColumnNames[newColName] = null;

                    // AddColumn gives the new input column all four custom properties with
                    // defaults; the configured flags are copied onto it right after.
                    AddColumn(newColName);

                    IDTSInputColumn100 inputColumn1 = dtsInput.InputColumnCollection[newColName];
                    inputColumn1.CustomPropertyCollection[Consts.ConfigBOM].Value = writeBOM;
                    inputColumn1.CustomPropertyCollection[Consts.ConfigTruncate].Value = forceTruncate;
                    inputColumn1.CustomPropertyCollection[Consts.ConfigAppend].Value = allowAppend;

                    // The dynamic column itself is added next and gets AllowAppend set to true.
                    AddColumn(outputColumn.Name);

                    IDTSInputColumn100 inputColumn2 = dtsInput.InputColumnCollection[outputColumn.Name];
                    // Storing the partner's ID in ResultColumn is what Restore and RemoveColumn
                    // later use to find and remove both columns of the pair.
                    inputColumn2.CustomPropertyCollection[Consts.ConfigAppend].Value = true;

                    // handle mapping removal.
                    inputColumn1.CustomPropertyCollection[Consts.ConfigResultCol].Value = inputColumn2.ID;
                }
            }

            /// <summary>
            /// Returning false reports that no thunk is set up for this component.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "WriteBOM";
                public const string ConfigTruncate = "ForceTruncate";
                public const string ConfigAppend = "AllowAppend";
            }

            /// <summary>
            /// Walks the input columns from last to first because RemoveColumn deletes entries
            /// while the loop is indexing the collection.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput100 dtsInput = GetInput();
                for (int i = dtsInput.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn1 = dtsInput.InputColumnCollection[i];
                    if (!dynamicColumns.Exists(inputColumn1.Name))
                        continue;
                    // Only columns whose ResultColumn was set to a partner ID in Setup are
                    // non-zero; plain columns keep the default 0 given by AddColumn and are left
                    // alone.
                    int inputColumn2 = (int)inputColumn1.CustomPropertyCollection[Consts.ConfigResultCol].Value;
                    if (inputColumn2 != 0)
                        RemoveColumn(inputColumn1.Name);
                }
            }

            /// <summary>
            /// Type, length, precision, scale and code page changes are ignored by this component.
            /// </summary>
            public override void SetColumnType(string columnName, DataType dataType, int length,
                int precision, int scale, int codePage)
            {
            }

            /// <summary>
            /// Turns a dynamic column into an input column through UseDynamicColumn and attaches
            /// ResultColumn (0 means no partner) plus the three boolean flags, all defaulting to
            /// false.
            /// </summary>
            public override void AddColumn(string columnName)
            {
                IDTSOutputColumn100 outputColumn = GetDynamicColumns().Get(columnName);

                IDTSInputColumn100 inputColumn = UseDynamicColumn(outputColumn);

                IDTSCustomProperty100 resultCol = inputColumn.CustomPropertyCollection.New();
                resultCol.Name = Consts.ConfigResultCol;
                resultCol.Value = 0;

                IDTSCustomProperty100 writeBOM = inputColumn.CustomPropertyCollection.New();
                writeBOM.Name = Consts.ConfigBOM;
                writeBOM.Value = false;

                IDTSCustomProperty100 forceTruncate = inputColumn.CustomPropertyCollection.New();
                forceTruncate.Name = Consts.ConfigTruncate;
                forceTruncate.Value = false;

                IDTSCustomProperty100 allowAppend = inputColumn.CustomPropertyCollection.New();
                allowAppend.Name = Consts.ConfigAppend;
                allowAppend.Value = false;
            }

            /// <summary>
            /// Removes the partner column whose ID is stored in ResultColumn, then the named column
            /// itself, so one call deletes a whole pair built by Setup.
            /// </summary>
            public override void RemoveColumn(string columnName)
            {
                IDTSInput100 dtsInput = GetInput();

                IDTSInputColumn100 inputColumn = dtsInput.InputColumnCollection[columnName];
                int resultCol = (int)inputColumn.CustomPropertyCollection[Consts.ConfigResultCol].Value;
                
                dtsInput.InputColumnCollection.RemoveObjectByID(resultCol);
                dtsInput.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }
        }

        internal sealed partial class DynamicExcelDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Builds a CREATE TABLE statement with one bracketed column per input column, using a
            /// type name chosen from the SSIS data type. Example: table Sheet1 with Id DT_I4 and
            /// Name DT_WSTR gives "CREATE TABLE Sheet1\n(\n[Id] LONG,\n[Name] LONGTEXT\n)". A data
            /// type missing from the map makes the dictionary indexer throw KeyNotFoundException.
            /// </summary>
            private string GetSql(string tableName)
            {
                // Integer types are widened so that every value fits: DT_UI1 becomes SHORT, DT_UI2
                // becomes LONG, and 64-bit or unsigned 32-bit values become DECFLOAT. All date and
                // time types map to DATE, and all strings and binary data map to LONGTEXT.
                Dictionary<DataType, string> TypeMapping = new Dictionary<DataType, string>
                {
                    { DataType.DT_I1, "SHORT" },
                    { DataType.DT_I2, "SHORT" },
                    { DataType.DT_I4, "LONG" },
                    { DataType.DT_I8, "DECFLOAT" },
                    { DataType.DT_UI1, "SHORT" },
                    { DataType.DT_UI2, "LONG" },
                    { DataType.DT_UI4, "DECFLOAT" },
                    { DataType.DT_UI8, "DECFLOAT" },
                    { DataType.DT_R4, "DOUBLE" },
                    { DataType.DT_R8, "DOUBLE" },
                    { DataType.DT_BYTES, "LONGTEXT" },
                    { DataType.DT_BOOL, "BIT" },
                    { DataType.DT_CY, "DOUBLE" },
                    { DataType.DT_DBDATE , "DATE" },
                    { DataType.DT_DBTIME, "DATE" },
                    { DataType.DT_DBTIMESTAMP, "DATE" },
                    { DataType.DT_DBTIME2, "DATE" },
                    { DataType.DT_DBTIMESTAMP2, "DATE" },
                    { DataType.DT_DBTIMESTAMPOFFSET, "DATE" },
                    { DataType.DT_DATE, "DATE" },
                    { DataType.DT_FILETIME, "DATE" },
                    { DataType.DT_GUID, "TEXT(38)" },
                    { DataType.DT_WSTR, "LONGTEXT" },
                    { DataType.DT_NTEXT, "LONGTEXT" },
                    { DataType.DT_IMAGE, "LONGTEXT" },
                    { DataType.DT_TEXT, "LONGTEXT" },
                    { DataType.DT_STR, "LONGTEXT" },
                    { DataType.DT_NUMERIC, "DECFLOAT" },
                    { DataType.DT_DECIMAL, "DECFLOAT" },
                };

                StringBuilder expressionBuilder = new StringBuilder();
                expressionBuilder.Append("CREATE TABLE ");
                expressionBuilder.Append(tableName);
                expressionBuilder.Append("\n(");

                IDTSInput100 src = GetInput();
                int columnCount = src.InputColumnCollection.Count;
                // A comma follows every column except the last, so comaCount is one less than the
                // number of columns.
                int comaCount = columnCount - 1;

                for (int i = 0; i < columnCount; ++i)
                {
                    var column = src.InputColumnCollection[i];

                    expressionBuilder.Append("\n[");
                    expressionBuilder.Append(column.Name);
                    expressionBuilder.Append("] ");
                    expressionBuilder.Append(TypeMapping[column.DataType]);

                    // Adds a precision and scale to DECFLOAT columns. DT_DECIMAL with scale 4
                    // gives DECFLOAT(19, 4); DT_NUMERIC with precision 18 and scale 2 gives
                    // DECFLOAT(18, 2); the integer types that map to DECFLOAT get (19, 0).
                    switch (column.DataType)
                    {
                        case NativeType.DT_DECIMAL:
                            expressionBuilder.AppendFormat("(19, {0})", column.Scale);
                            break;
                        case NativeType.DT_NUMERIC:
                            expressionBuilder.AppendFormat("({0}, {1})", column.Precision, column.Scale);
                            break;
                        case NativeType.DT_UI4:
                        case NativeType.DT_I8:
                        case NativeType.DT_UI8:
                            expressionBuilder.Append("(19, 0)");
                            break;
                    }

                    if (i < comaCount)
                        expressionBuilder.Append(",");
                }

                // With no input columns the result is "CREATE TABLE name\n(\n)".
                expressionBuilder.Append("\n)");

                return expressionBuilder.ToString();
            }
        }

        /// <summary>
        /// Source wrapper that adds nothing to DynamicDbSource except its component identifier.
        /// </summary>
        internal sealed class DynamicExcelSource : DynamicDbSource
        {
            public const string Clsid = "{99E18AC3-6E6A-4BF9-AFB2-93D139E6CAAF}";

            public DynamicExcelSource(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars,
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }
        }

        internal sealed class DynamicFlatFileDestinationPlus : DynamicFlatFileDestinationBase
        {
            /// <summary>
            /// The new modifier hides an inherited Clsid; this identifier is a type name rather
            /// than a GUID.
            /// </summary>
            public new const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileDestination";

            public DynamicFlatFileDestinationPlus(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars,
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }
        }

        internal sealed class DynamicFlatFileDestination : DynamicFlatFileDestinationBase
        {
            public const string Clsid = "{44152846-E5A6-4EDB-8B8E-7072209A7662}";

            public DynamicFlatFileDestination(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars,
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }
        }

        /// <summary>
        /// Destination wrapper that reuses DynamicDbDestination; its Clsid is an assembly-qualified
        /// type name of the form "Type, Assembly".
        /// </summary>
        internal sealed class DynamicExtFileDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Destination.ExtensibleFileDest, Microsoft.SqlServer.IntegrationService.Cloud.ExtensibleFileComponents";

            public DynamicExtFileDestination(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars, 
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }
        }

        internal sealed class DynamicFlatFileSource : DynamicFlatFileSourceBase
        {
            public const string Clsid = "{E32A96E1-7118-4CB5-A338-AC69E815CB13}";

            public DynamicFlatFileSource(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars,
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }
        }

        internal sealed class DynamicExtFileSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Source.ExtensibleFileSource, Microsoft.SqlServer.IntegrationService.Cloud.ExtensibleFileComponents";

            /// <summary>
            /// The static constructor runs once per AppDomain, when the type is first used, so the
            /// patch hooks are installed only once however many instances are created.
            /// </summary>
            static DynamicExtFileSource()
            {
                Patch.Apply();
            }

            public DynamicExtFileSource(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars, 
                IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }

            /// <summary>
            /// Uses Harmony to attach a postfix to DataFlowUI.PostValidate in every loaded copy of
            /// the ExtendedDataSource DataFlowUI assembly.
            /// </summary>
            public sealed class Patch
            {
                /// <summary>
                /// Guards _patchedAssemblies, since AssemblyLoad can fire on several threads.
                /// </summary>
                private static readonly object _locker = new object();
                /// <summary>
                /// Full names of assemblies that are already patched, so a given assembly is never
                /// patched twice.
                /// </summary>
                private static readonly List<string> _patchedAssemblies = new List<string>();

                /// <summary>
                /// Patches matching assemblies that are already loaded, then subscribes to
                /// AssemblyLoad so that ones loaded later are patched when they arrive.
                /// </summary>
                public static void Apply()
                {
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                        PatchAssemblyIf(assembly);

                    AppDomain.CurrentDomain.AssemblyLoad += (o, e) =>
                    {
                        PatchAssemblyIf(e.LoadedAssembly);
                    };
                }

                /// <summary>
                /// Every assembly is passed in; all except the one with the expected simple name
                /// return at once. A missing type or method ends silently, and patching exceptions
                /// are reported to Telemetry instead of being thrown into the load event.
                /// </summary>
                private static void PatchAssemblyIf(System.Reflection.Assembly assembly)
                {
                    lock (_locker)
                    {
                        if (assembly.GetName().Name != "Microsoft.SqlServer.ExtendedDataSource.DataFlowUI")
                            return;

                        if (_patchedAssemblies.Contains(assembly.FullName))
                            return;

                        try
                        {
                            var postValidateMethod = GetPostValidateMethod(assembly);

                            if (postValidateMethod == null)
                                return;

                            // The lookup gives the exact parameter list (object, ref
                            // DTSValidationStatus) so it finds the postfix matching the Harmony
                            // argument convention used by _PostValidate.
                            var postfix = typeof(Patch).GetMethod(nameof(_PostValidate),
                                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, 
                                    null, new[] { typeof(object), typeof(DTSValidationStatus).MakeByRefType() }, null);

                            // The Harmony ID includes the assembly's full name, so each patched
                            // assembly gets its own Harmony instance.
                            var harmony = new HarmonyLib.Harmony("WelreRio.SqlServer.SSIS.DataFlowUI.Patch." + assembly.FullName);
                            harmony.Patch(postValidateMethod, postfix: new HarmonyLib.HarmonyMethod(postfix));

                            // The name is recorded only after Patch succeeds, so an assembly whose
                            // patch threw can be tried again on a later call.
                            _patchedAssemblies.Add(assembly.FullName);

                            Telemetry.Info($"Patched {assembly.FullName}.");
                        }
                        catch(Exception ex)
                        {
                            Telemetry.TrackException(ex);
                        }
                    }
                }

                private static System.Reflection.MethodInfo GetPostValidateMethod(System.Reflection.Assembly assembly)
                {
                    var dataFlowUIType = assembly.GetType("Microsoft.SqlServer.IntegrationServices.ExtendedDataSource.DataFlowUI");

                    if (dataFlowUIType == null)
                    {
                        Telemetry.Warn("Type Microsoft.SqlServer.IntegrationServices.ExtendedDataSource.DataFlowUI not found in " + assembly.FullName);
                        return null;
                    }

                    // Returns null when no public instance PostValidate exists, which
                    // PatchAssemblyIf takes as nothing to patch.
                    return dataFlowUIType.GetMethod("PostValidate", 
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                }

                /// <summary>
                /// Harmony postfix: __instance receives the DataFlowUI object, and __result is the
                /// original return value passed by reference so the postfix can replace it.
                /// </summary>
                static void _PostValidate(object __instance, ref DTSValidationStatus __result)
                {
                    Telemetry.Info($"_PostValidate got " + __result);

                    // Corrupt and valid results pass through unchanged; only the other statuses
                    // can be changed.
                    if (__result == DTSValidationStatus.VS_ISCORRUPT || __result == DTSValidationStatus.VS_ISVALID)
                        return;

                    // Report a valid status while the file is not processed yet.

                    var state = (bool)Utils.GetProperty(Utils.GetProperty(__instance, "Context"), "FileProcessed");
                    // While the UI context's FileProcessed flag is false, the status is replaced
                    // with VS_ISVALID.
                    if (!state)
                    {
                        __result = DTSValidationStatus.VS_ISVALID;
                        Telemetry.Info($"_PostValidate changed __result to " + __result);
                    }
                }
            }
        }

        internal abstract partial class DynamicFlatFileSourceBase : DynamicSourceComponent
        {
            #region Properties and Initionalization Support

            string _flatFileClsid = string.Empty;

            /// <summary>
            /// Starts as an empty array rather than null.
            /// </summary>
            string[] _destColumnNames = new string[0];

            #endregion

            #region Constructor

            public DynamicFlatFileSourceBase(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars, IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }

            #endregion
        }

        /// <summary>
        /// Base for flat file destinations whose Setup adds one flat-file connection column for
        /// each mapped dynamic column, and whose Restore points the component back at its original
        /// connection manager.
        /// </summary>
        internal abstract class DynamicFlatFileDestinationBase : DynamicDestinationComponent
        {
            #region Properties and Initionalization Support

            string _flatFileClsid = string.Empty;

            #endregion

            #region Constructor

            public DynamicFlatFileDestinationBase(MainPipe vd, IDTSConnections100 conns, IDTSVariableDispenser100 vars, IDTSComponentEvents100 log, IDTSLogging100 bhlog, DynamicComponentProperties props) : base(vd, conns, vars, log, bhlog, props)
            {
            }

            #endregion

            #region Virtual Implementation
            
            /// <summary>
            /// Names of component properties this class reads; the IsXxxVariable flags say whether
            /// the matching value is a literal or the name of a variable to read.
            /// </summary>
            internal static class Consts
            {
                public const string IsColDelimVariable = "IsColumnDelimiterVariable";

                public const string ColumnDelimiter = "ColumnDelimiter";

                public const string IsColWidthVariable = "IsColumnWidthVariable";

                public const string ColumnWidth = "ColumnWidth";
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns outputColumns = GetDynamicColumns();
                if(outputColumns.Count == 0)
                    return;

                // Runs first. It copies the configured connection manager into a new one, points
                // the first runtime connection at the copy and saves the original ID in
                // _flatFileClsid, which RemoveColumn and Restore depend on.
                RemoveFFDestCon();

                Hashtable mappedExistingColumns = GetExistingColumns(GetInput());

                int outputColCount = outputColumns.Count;

                IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);

                DynamicFlatFileUtils.VerifyColumnsMetadata(mappedExistingColumns, columns);


                // One of three layouts is chosen from the connection's format; any other format
                // throws before base.Setup runs.
                if (DynamicFlatFileUtils.IsDelimited(ConnectionManager))
                {
                    // If IsColumnDelimiterVariable is present and true, ColumnDelimiter holds a
                    // variable name and the delimiter comes from that variable; otherwise the
                    // property value is the delimiter itself.
                    string delimiter = System.Convert.ToString(HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable) ? GetVariable((string)GetProperty(Consts.ColumnDelimiter)) : GetProperty(Consts.ColumnDelimiter));
                    // Regex.Unescape turns escape text such as "\t" into the real character before
                    // DelimiterToValue converts it.
                    delimiter = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(delimiter));

                    WriteLog($"Column Delimiter = {FlatFileConnectionManagerUtils.DelimiterToReadable(delimiter)}");

                    string rowDelimiter = DynamicFlatFileUtils.GetRowDelimiter(ConnectionManager);
                    // With no row delimiter on the connection, the last column's delimiter is
                    // used, since that column ends each row.
                    if (string.IsNullOrEmpty(rowDelimiter))
                        rowDelimiter = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(ConnectionManager);

                    WriteLog($"Row Delimiter = {FlatFileConnectionManagerUtils.DelimiterToReadable(rowDelimiter)}");

                    // The current last column will now be followed by new columns, so its row
                    // delimiter is swapped for the column delimiter.
                    if (columns.Count > 0)
                        columns[columns.Count - 1].ColumnDelimiter = delimiter;

                    for (int i = 0; i < outputColCount; i++)
                    {
                        IDTSOutputColumn100 outputColumn = outputColumns[i];
                        string destColumn = GetMappedColumn(outputColumn.Name);
                        // Output columns with no mapped destination name get no flat-file column.
                        if (string.IsNullOrEmpty(destColumn))
                            continue;

                        IDTSConnectionManagerFlatFileColumn100 connectionColumn = columns.Add();
                        ((IDTSName100)connectionColumn).Name = destColumn;
                        connectionColumn.ColumnType = "Delimited";
                        connectionColumn.ColumnDelimiter = delimiter;
                        connectionColumn.TextQualified = true;
                    }

                    // the last column ends with the row delimiter
                    columns[columns.Count - 1].ColumnDelimiter = rowDelimiter;
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(ConnectionManager))
                {
                    // Widths are indexed by output column position, so a skipped unmapped column
                    // still uses up its entry in the list.
                    int[] columnWidth = GetColumnWidth(outputColCount);

                    for (int i = 0; i < outputColCount; i++)
                    {
                        IDTSOutputColumn100 outputColumn = outputColumns[i];
                        string destColumn = GetMappedColumn(outputColumn.Name);
                        if (string.IsNullOrEmpty(destColumn))
                            continue;

                        IDTSConnectionManagerFlatFileColumn100 connectionColumn = columns.Add();
                        ((IDTSName100)connectionColumn).Name = destColumn;
                        connectionColumn.ColumnType = "FixedWidth";
                        connectionColumn.ColumnWidth = columnWidth[i];
                        connectionColumn.TextQualified = true;
                    }
                }
                else if (DynamicFlatFileUtils.IsRaggedRight(ConnectionManager))
                {
                    int[] columnWidth = GetColumnWidth(outputColCount);

                    // Ragged right files end each row with a delimited final column. If the
                    // connection has no row delimiter, the existing last column's delimiter is
                    // taken as the row delimiter, and that column becomes fixed width using the
                    // first width in the list.
                    string delimiter = DynamicFlatFileUtils.GetRowDelimiter(ConnectionManager);
                    if (string.IsNullOrEmpty(delimiter))
                    {
                        IDTSConnectionManagerFlatFileColumn100 lastCol = columns[columns.Count - 1];
                        delimiter = lastCol.ColumnDelimiter;
                        lastCol.ColumnDelimiter = string.Empty;
                        lastCol.ColumnType = "FixedWidth";
                        lastCol.ColumnWidth = columnWidth[0];
                    }

                    for (int i = 0; i < outputColCount; i++)
                    {
                        IDTSOutputColumn100 outputColumn = outputColumns[i];
                        string destColumn = GetMappedColumn(outputColumn.Name);
                        if (string.IsNullOrEmpty(destColumn))
                            continue;

                        IDTSConnectionManagerFlatFileColumn100 connectionColumn = columns.Add();
                        ((IDTSName100)connectionColumn).Name = destColumn;
                        connectionColumn.ColumnType = "FixedWidth";
                        connectionColumn.ColumnWidth = columnWidth[i];
                        connectionColumn.TextQualified = true;
                    }
                    // The column that is last after the loop becomes the delimited one that ends
                    // the row.
                    IDTSConnectionManagerFlatFileColumn100 lastCol2 = columns[columns.Count - 1];
                    lastCol2.ColumnType = "Delimited";
                    lastCol2.ColumnDelimiter = delimiter;
                }
                else
                {
                    throw new Exception("Unknown flat file format.");
                }

                // The base Setup runs only after the connection columns have been rebuilt.
                base.Setup();
            }

            /// <summary>
            /// Copies the type, maximum width, precision and scale to the flat-file column with the
            /// mapped name, then hands all values, including code page, to the base class.
            /// </summary>
            public override void SetColumnType(string columnName, DataType dataType, int length, int precision, int scale, int codePage)
            {
                string destColumn = GetMappedColumn(columnName);
                if (string.IsNullOrEmpty(destColumn))
                    return;

                IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                // A connection with no columns is not updated here; only the base class sees the
                // type change.
                if (columns.Count > 0)
                {
                    IDTSConnectionManagerFlatFileColumn100 destCol = columns[destColumn];
                    destCol.DataType = dataType;
                    destCol.MaximumWidth = Convert.ToInt32(length);
                    destCol.DataPrecision = Convert.ToInt32(precision);
                    destCol.DataScale = Convert.ToInt32(scale);
                }
                base.SetColumnType(columnName, dataType, length, precision, scale, codePage);
            }

            public override void RemoveColumn(string columnName)
            {
                string destColumn = GetMappedColumn(columnName);
                // The connection column is removed only while a swap saved by RemoveFFDestCon is
                // active and the column has a mapped name.
                if (!string.IsNullOrEmpty(_flatFileClsid) && !string.IsNullOrEmpty(destColumn))
                {
                    IDTSConnectionManagerFlatFileColumns100 flatFileColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    flatFileColumns.Remove(destColumn);
                }
                base.RemoveColumn(columnName);
            }

            /// <summary>
            /// The base state is restored first, then the runtime connection goes back to the
            /// original manager.
            /// </summary>
            protected override void Restore()
            {
                base.Restore();
                RestoreFFDestCon();
            }

            #endregion

            #region Helper Methods

            /// <summary>
            /// Returns per-column widths, parsed by GetColumnWidthList from a list value with
            /// columnCount expected.
            /// </summary>
            private int[] GetColumnWidth(int columnCount)
            {
                // When ColumnWidth is not set, it is created from the width of the connection's
                // current last column.
                if (!HasProperty(Consts.ColumnWidth))
                {
                    IDTSConnectionManagerFlatFileColumns100 cols = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    AddProperty(Consts.ColumnWidth, cols[cols.Count - 1].ColumnWidth);
                }

                // A missing IsColumnWidthVariable property counts as false, so ColumnWidth is read
                // as a literal width list.
                bool isVariable = System.Convert.ToBoolean(HasProperty(Consts.IsColWidthVariable) ? GetProperty(Consts.IsColWidthVariable) : false);
                if(isVariable)
                    return DynamicFlatFileUtils.GetColumnWidthList(System.Convert.ToString(GetVariable((string)GetProperty(Consts.ColumnWidth))), columnCount);
                else
                    return DynamicFlatFileUtils.GetColumnWidthList(System.Convert.ToString(GetProperty(Consts.ColumnWidth)), columnCount);
            }

            private void RemoveFFDestCon()
            {
                ConnectionManager cmDest = ConnectionManager;
                // The copy is created with the same creation name as the original, so it is the
                // same kind of connection manager.
                ConnectionManager cmDestTemp = Utils.GetConnectionManager(Connections.Add(cmDest.CreationName));

                try
                {
                    DynamicFlatFileUtils.CopyConnection(cmDest, cmDestTemp);

                    _flatFileClsid = cmDest.ID;
                    ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = cmDestTemp.ID;
                }
                catch
                {
                    // If copying or rewiring fails, the new connection is removed before the
                    // exception is rethrown.
                    Connections.Remove(cmDestTemp.ID);
                    throw;
                }
            }

            private void RestoreFFDestCon()
            {
                // With no saved ID there was no swap, or it was already undone, so repeated calls
                // do nothing.
                if (string.IsNullOrEmpty(_flatFileClsid))
                    return;

                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = _flatFileClsid;
                // Clearing the saved ID also stops RemoveColumn from editing connection columns
                // until the next Setup.
                _flatFileClsid = string.Empty;
            }
            #endregion
        }
    }
}
