/*
 * Wraps several SSIS file components (extensible file source and destination, Excel, flat file,
 * export column) as dynamic components, each identified by its Clsid constant and built on the
 * shared dynamic source, destination or transform bases. The extensible file source's static
 * constructor installs a Harmony postfix on the real component's PostValidate, both in assemblies
 * already loaded and in any loaded later. The export-column transform adds its input columns in
 * linked pairs and removes them by that link when restoring. The flat-file destination base first
 * copies the connection manager and points the component at the copy, then rebuilds its column
 * list there for delimited, fixed-width or ragged-right files, and Restore points the component
 * back at the original.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using HarmonyLib;

namespace WelreRio.SqlServer.SSIS
{
    using RuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

    public partial class DataFlowTaskPlus :
        IDataFlowTaskPlus,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100,
        ISupportErrorInfo
    {
        internal sealed class DynamicExtFileSource : DynamicDbSource
        {
            public sealed class Patch
            {
                /// <summary>
                /// Guards _patchedSet and the patch step, because Apply can run from the
                /// AssemblyLoad event on whatever thread loads an assembly, as well as from the
                /// static constructor.
                /// </summary>
                private static readonly object _syncLock = new object();
                /// <summary>
                /// Full names of assemblies that already have the postfix, so a later Apply call
                /// for the same assembly returns before patching it a second time.
                /// </summary>
                private static readonly List<string> _patchedSet = new List<string>();

                /// <summary>
                /// Patches what is already loaded, then subscribes so that an assembly loaded later
                /// is patched when it arrives; each call adds another handler, and the static
                /// constructor calls it once per AppDomain.
                /// </summary>
                public static void Apply()
                {
                    // apply on all loaded assemblies
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Apply(assembly);
                    }
                    // The lambda is not stored anywhere, so this handler stays attached for the
                    // life of the AppDomain and sees every later assembly load.
                    AppDomain.CurrentDomain.AssemblyLoad += (sender, args) =>
                    {
                        Apply(args.LoadedAssembly);
                    };
                }

                /// <summary>
                /// Filters by simple assembly name, skips assemblies already recorded, then
                /// installs the postfix; everything runs under the lock so two loads cannot patch
                /// the same assembly at once.
                /// </summary>
                private static void Apply(Assembly assembly)
                {
                    lock (_syncLock)
                    {
                        // exit if assembly is not who we want
                        if (assembly.GetName().Name != "Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Source")
                            return;
                        // exit if assembly has already been patched
                        if (_patchedSet.Contains(assembly.FullName))
                            return;

                        // Reflection or Harmony failures are only reported; the assembly is then
                        // not recorded and the component runs with its own unpatched PostValidate.
                        try
                        {
                            // first get original PostValidate method
                            var original = GetOriginalMethod(assembly);

                            // Null when either the type or its PostValidate method is not found;
                            // the assembly is left unpatched and unrecorded.
                            if (original == null)
                                return;

                            // get patch method
                            var patchedMethod = typeof(Patch).GetMethod("_PostValidate", BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(object), typeof(DTSValidationStatus).MakeByRefType() }, null);

                            // apply patch
                            new Harmony($"{typeof(Patch).FullName} {assembly.FullName}").Patch(original, postfix: new HarmonyMethod(patchedMethod));

                            // Recorded only after Harmony.Patch returns, so a failed attempt
                            // leaves no entry.
                            _patchedSet.Add(assembly.FullName);

                            Telemetry.Info($"{assembly} patched.");
                        }
                        catch (Exception ex)
                        {
                            Telemetry.TrackException(ex);
                        }
                    }
                }

                /// <summary>
                /// Finds the component type by full name inside the given assembly and returns its
                /// public instance PostValidate; GetMethod also yields null when that method is
                /// absent, which Apply treats like a missing type.
                /// </summary>
                private static MethodInfo GetOriginalMethod(Assembly assembly)
                {
                    var type = assembly.GetType("Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Source.ExtensibleFileSource");

                    if (type == null)
                    {
                        Telemetry.Warn("Cannot find type: " + assembly.FullName);
                        return null;
                    }

                    return type.GetMethod("PostValidate", BindingFlags.Instance | BindingFlags.Public);
                }

                /// <summary>
                /// Harmony postfix: by Harmony's parameter-name convention __instance is the
                /// component object and __result is a reference to PostValidate's return value, so
                /// assigning it changes what the caller sees; the signature matches the Type array
                /// used in the GetMethod lookup.
                /// </summary>
                private static void _PostValidate(object __instance, ref DTSValidationStatus __result)
                {
                    Telemetry.Info($"Extensible validation result: {__result}");

                    // Keep valid and corrupt status
                    if (__result == DTSValidationStatus.VS_ISCORRUPT || __result == DTSValidationStatus.VS_ISVALID)
                        return;
                    // Reads the component's Extension object and then its IsValidationSkipped
                    // flag; for example a VS_NEEDSNEWMETADATA result with IsValidationSkipped
                    // false becomes VS_ISVALID, while with the flag true the original status is
                    // returned unchanged.
                    if (!(bool)Utils.GetProperty(Utils.GetProperty(__instance, "Extension"), "IsValidationSkipped"))
                    {
                        __result = DTSValidationStatus.VS_ISVALID;
                        Telemetry.Info($"Extensible validation overridden. New status: {__result}");
                    }
                }
            }

            /// <summary>
            /// An assembly-qualified type name rather than the GUID form used by the Excel and
            /// flat-file wrappers.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Source.ExtensibleFileSource, Microsoft.SqlServer.IntegrationService.Cloud.ExtensibleFileComponents";

            /// <summary>
            /// Runs before the first instance is created or a static member is touched; reading
            /// Clsid does not run it, because constants are compiled into the code that reads them.
            /// </summary>
            static DynamicExtFileSource()
            {
                Patch.Apply();
            }

            public DynamicExtFileSource(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed class DynamicExtFileDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.ExtensibleFileComponents.Destination.ExtensibleFileDest, Microsoft.SqlServer.IntegrationService.Cloud.ExtensibleFileComponents";

            public DynamicExtFileDestination(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed class DynamicExcelSource : DynamicDbSource
        {
            public const string Clsid = "{9F5C585F-2F02-4622-B273-F75D52419D4A}";

            public DynamicExcelSource(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed partial class DynamicExcelDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Builds a CREATE TABLE text with one bracketed column per input column, in collection
            /// order, typed through the map; an input data type missing from the map throws
            /// KeyNotFoundException. For columns Id (DT_I4) and Price (DT_DECIMAL, scale 2) and
            /// table T the result is "CREATE TABLE T (  [Id] INT,  [Price] BIGINT(2)) ".
            /// </summary>
            private string BuildCreateTableStatement(string tableName)
            {
                // prepare data type map
                var map = new Dictionary<RuntimeWrapper.DataType, string>()
                {
                    { RuntimeWrapper.DataType.DT_I1,            "SMALLINT"},
                    { RuntimeWrapper.DataType.DT_I2,            "SMALLINT"},
                    { RuntimeWrapper.DataType.DT_I4,            "INT"},
                    { RuntimeWrapper.DataType.DT_R4,            "DOUBLE"},
                    { RuntimeWrapper.DataType.DT_R8,            "DOUBLE"},
                    { RuntimeWrapper.DataType.DT_CY,            "DOUBLE"},
                    { RuntimeWrapper.DataType.DT_DATE,          "DATETIME"},
                    { RuntimeWrapper.DataType.DT_BOOL,          "BIT"},
                    { RuntimeWrapper.DataType.DT_DECIMAL,       "BIGINT"},
                    { RuntimeWrapper.DataType.DT_UI1,           "SMALLINT"},
                    { RuntimeWrapper.DataType.DT_UI2,           "INT"},
                    { RuntimeWrapper.DataType.DT_UI4,           "BIGINT"},
                    { RuntimeWrapper.DataType.DT_I8,            "BIGINT"},
                    { RuntimeWrapper.DataType.DT_UI8,           "BIGINT"},
                    { RuntimeWrapper.DataType.DT_FILETIME,      "DATETIME"},
                    { RuntimeWrapper.DataType.DT_GUID,          "VARCHAR(MAX)"},
                    { RuntimeWrapper.DataType.DT_STR,           "VARCHAR(MAX)"},
                    { RuntimeWrapper.DataType.DT_WSTR,          "VARCHAR(MAX)"},
                    { RuntimeWrapper.DataType.DT_NUMERIC,       "BIGINT"},
                    { RuntimeWrapper.DataType.DT_DBDATE,        "DATETIME"},
                    { RuntimeWrapper.DataType.DT_DBTIME,        "DATETIME"},
                    { RuntimeWrapper.DataType.DT_DBTIMESTAMP,   "DATETIME"},
                    { RuntimeWrapper.DataType.DT_DBTIME2,       "DATETIME"},
                    { RuntimeWrapper.DataType.DT_DBTIMESTAMP2,  "DATETIME"},
                    { RuntimeWrapper.DataType.DT_DBTIMESTAMPOFFSET, "DATETIME"},
                    { RuntimeWrapper.DataType.DT_TEXT,          "VARCHAR(MAX)"},
                    { RuntimeWrapper.DataType.DT_NTEXT,         "VARCHAR(MAX)"},
                    { RuntimeWrapper.DataType.DT_BYTES,         "VARBINARY(MAX)" },
                    { RuntimeWrapper.DataType.DT_IMAGE,         "VARBINARY(MAX)" },
                };

                var sb = new StringBuilder();

                // The table name is appended exactly as passed, with no brackets added around it.
                sb.Append("CREATE TABLE ");
                sb.Append(tableName);
                sb.Append(" ( ");

                var input = GetInput();
                var colCount = input.InputColumnCollection.Count;
                // Used to put ", " between columns but not after the last one; with no input
                // columns the text is "CREATE TABLE T ( ) ".
                var colIndexLast = colCount - 1;

                for (var colIndex = 0; colIndex < colCount; colIndex++)
                {
                    var inputCol = input.InputColumnCollection[colIndex];

                    sb.Append(" [");
                    sb.Append(inputCol.Name);
                    sb.Append("] ");
                    sb.Append(map[inputCol.DataType]);

                    // Only DT_DECIMAL adds a size suffix, its Scale in parentheses; the map
                    // already gives the other types their full SQL type.
                    switch (inputCol.DataType)
                    {
                        case RuntimeWrapper.DataType.DT_DECIMAL:
                            sb.AppendFormat("({0})", inputCol.Scale);
                            break;
                        case RuntimeWrapper.DataType.DT_NUMERIC:
                            sb.AppendFormat("({0})", inputCol.Precision, inputCol.Scale);
                            break;
                        case RuntimeWrapper.DataType.DT_UI4:
                        case RuntimeWrapper.DataType.DT_I8:
                        case RuntimeWrapper.DataType.DT_UI8:
                            sb.Append("");
                            break;
                    }

                    if (colIndex < colIndexLast)
                    {
                        sb.Append(", ");
                    }
                }

                sb.Append(") ");

                return sb.ToString();
            }
        }

        internal sealed class DynamicFlatFileSource : DynamicFlatFileSourceBase
        {
            public const string Clsid = "{C4D48377-EFD6-4C95-9A0B-049219453431}";

            public DynamicFlatFileSource(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed class DynamicFlatFileDestination : DynamicFlatFileDestinationBase
        {
            public const string Clsid = "{FD4FFB90-EECF-4B5A-A3A7-DE2E1FA8052C}";

            public DynamicFlatFileDestination(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed class DynamicFlatFileDestinationPlus : DynamicFlatFileDestinationBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileDestination";

            public DynamicFlatFileDestinationPlus(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal sealed class DynamicExportCol : DynamicTransformComponent
        {
            public const string Clsid = "{AC2C07E7-6818-4D65-B66D-0B1664211568}";

            /// <summary>
            /// Keys read from each column's configuration table, reused as the names of the custom
            /// properties stored on the input columns.
            /// </summary>
            private static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "WriteBOM";
                public const string ConfigTruncate = "ForceTruncate";
                public const string ConfigAppend = "AllowAppend";
            }

            public DynamicExportCol(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }

            /// <summary>
            /// For each configured dynamic column, adds two input columns: the result column named
            /// by ResultColumn, which carries the BOM, truncate and append flags, and the column
            /// itself; the result column's DynamicProperty.ColumnIndex then holds the other
            /// column's ID, which is how Restore and RemoveColumn find the pair.
            /// </summary>
            public override void Setup()
            {
                var columns = GetDynamicColumns();
                // With no dynamic columns nothing is changed, and RemoveThunk is not called.
                if (columns.Count == 0) return;
                RemoveThunk();
                var input = GetInput();
                var colConfig = GetColumnConfiguration();
                // Case-insensitive set of result-column names already added; a later dynamic
                // column whose own name matches one of them is skipped, because it already exists
                // as a result column.
                var colDup = new Hashtable(StringComparer.OrdinalIgnoreCase);
                foreach (IDTSOutputColumn100 column in columns)
                {
                    // A column with no configuration entry is skipped; an entry must be a
                    // Hashtable or this cast throws.
                    var value = (Hashtable)colConfig[column.Name];
                    if (value != null && !colDup.Contains(column.Name))
                    {
                        var resultCol = (string)GetConfiguration(value, Consts.ConfigResultCol);
                        var writeBom = IsValueTrue(value[Consts.ConfigBOM]);
                        var forceTrunc = IsValueTrue(value[Consts.ConfigTruncate]);
                        var allowAppend = IsValueTrue(value[Consts.ConfigAppend]);
                        colDup[resultCol] = null; // add to list with null value
                        AddColumn(resultCol);
                        var resultColIn = input.InputColumnCollection[resultCol];
                        resultColIn.CustomPropertyCollection[Consts.ConfigBOM].Value = writeBom;
                        resultColIn.CustomPropertyCollection[Consts.ConfigTruncate].Value = forceTrunc;
                        resultColIn.CustomPropertyCollection[Consts.ConfigAppend].Value = allowAppend;
                        AddColumn(column.Name);
                        var colIn = input.InputColumnCollection[column.Name];
                        // The data column of each pair always gets AllowAppend true, whatever the
                        // configuration says; only the result column takes the configured values.
                        colIn.CustomPropertyCollection[Consts.ConfigAppend].Value = true;
                        resultColIn.CustomPropertyCollection["DynamicProperty.ColumnIndex"].Value = colIn.ID;
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Removes pairs by walking input columns backwards and acting only on dynamic columns
            /// with a nonzero ColumnIndex, which Setup sets only on result columns; their data
            /// columns keep 0 and are removed through RemoveColumn on the result column.
            /// </summary>
            protected override void Restore()
            {
                var columns = GetDynamicColumns();
                if (columns.Count == 0) return;
                var input = GetInput();
                // Delete from end to avoid compacting.
                for (var idx = input.InputColumnCollection.Count - 1; idx >= 0; idx--)
                {
                    var column = input.InputColumnCollection[idx];
                    if (!columns.Exists(column.Name))
                        continue;
                    // Every column added through AddColumn has this property, starting at 0, so
                    // the cast has a value to read.
                    var colIdx = (int)column.CustomPropertyCollection["DynamicProperty.ColumnIndex"].Value;
                    if (colIdx == 0)
                        continue;
                    RemoveColumn(column.Name);
                }
            }

            /// <summary>
            /// Intentionally empty: this transform keeps the input columns' types as they are.
            /// </summary>
            public override void SetColumnType(string column, RuntimeWrapper.DataType dataType, int maximumWidth,
                int precision, int scale, int codepage)
            {
            }

            /// <summary>
            /// Maps the named dynamic column onto the input and attaches the four custom properties
            /// with default values 0 and false; Setup then overwrites them for each pair.
            /// </summary>
            public override void AddColumn(string name)
            {
                var column = GetDynamicColumns().Get(name);
                var inputColumn = UseDynamicColumn(column);
                var indexProperty = inputColumn.CustomPropertyCollection.New();
                indexProperty.Name = "DynamicProperty.ColumnIndex";
                indexProperty.Value = 0;
                var bomProperty = inputColumn.CustomPropertyCollection.New();
                bomProperty.Name = Consts.ConfigBOM;
                bomProperty.Value = false;
                var truncateProperty = inputColumn.CustomPropertyCollection.New();
                truncateProperty.Name = Consts.ConfigTruncate;
                truncateProperty.Value = false;
                var appendProperty = inputColumn.CustomPropertyCollection.New();
                appendProperty.Name = Consts.ConfigAppend;
                appendProperty.Value = false;
            }

            /// <summary>
            /// Removes the input column whose ID is stored in ColumnIndex, then the named column;
            /// Restore calls it only for columns whose ColumnIndex is nonzero.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                var input = GetInput();
                var column = input.InputColumnCollection[name];
                var index = (int)column.CustomPropertyCollection["DynamicProperty.ColumnIndex"].Value;
                input.InputColumnCollection.RemoveObjectByID(index);
                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }
        }

        internal abstract partial class DynamicFlatFileSourceBase : DynamicSourceComponent
        {
            private string _connectionID = string.Empty;
            private string[] _keys = new string[0];

            public DynamicFlatFileSourceBase(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }
        }

        internal abstract class DynamicFlatFileDestinationBase : DynamicDestinationComponent
        {
            /// <summary>
            /// The Is...Variable flags decide whether ColumnDelimiter or ColumnWidth holds the
            /// value itself or the name of a variable holding it.
            /// </summary>
            internal static class Consts
            {
                public const string IsColDelimVariable = "IsColumnDelimiterVariable";
                public const string ColumnDelimiter = "ColumnDelimiter";
                public const string IsColWidthVariable = "IsColumnWidthVariable";
                public const string ColumnWidth = "ColumnWidth";
            }

            /// <summary>
            /// ID of the original connection manager while the component points at a copy; empty
            /// otherwise, and RemoveColumn edits flat-file columns only while it is set.
            /// </summary>
            private string _connectionID = string.Empty;

            public DynamicFlatFileDestinationBase(
                MainPipe instance,
                RuntimeWrapper.IDTSConnections100 connections,
                RuntimeWrapper.IDTSVariableDispenser100 variableDispenser,
                RuntimeWrapper.IDTSComponentEvents100 fireEvents,
                RuntimeWrapper.IDTSLogging100 log,
                DynamicComponentProperties properties)
                : base(instance, connections, variableDispenser, fireEvents, log, properties)
            {
            }

            /// <summary>
            /// Ships the connection first so every later column edit changes the copy, not the
            /// original; then checks the existing columns against the connection's metadata,
            /// appends one flat-file column per mapped dynamic column according to the file format,
            /// and finally runs the base setup.
            /// </summary>
            public override void Setup()
            {
                var columns = GetDynamicColumns();
                if (columns.Count == 0) return;
                ShipConnection();
                var conColumns = GetExistingColumns(GetInput());
                var conColl = ConnectionManager;
                // The number of dynamic columns, not flat-file columns; it bounds the loops and
                // sets the length of the width list.
                var fltColumnsCount = columns.Count;
                var fltColumns = FlatFileConnectionManagerUtils.GetColumns(conColl);
                DynamicFlatFileUtils.VerifyColumnsMetadata(conColumns, fltColumns);
                if (DynamicFlatFileUtils.IsDelimited(conColl))
                {
                    var delimiter = Convert.ToString(
                        HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable)
                            ? GetVariable((string)GetProperty(Consts.ColumnDelimiter))
                            : GetProperty(Consts.ColumnDelimiter));
                    // Regex.Unescape turns escape text into characters first, so a property value
                    // written as backslash-t becomes a real tab before DelimiterToValue.
                    delimiter = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(delimiter));
                    WriteLog(string.Format("Overriding connection manager columns delimiter: {0}",
                        FlatFileConnectionManagerUtils.DelimiterToReadable(delimiter)));
                    // Falls back to the connection's last column delimiter when no row delimiter
                    // is set.
                    var rowDelimiter = DynamicFlatFileUtils.GetRowDelimiter(conColl);
                    if (string.IsNullOrEmpty(rowDelimiter))
                    {
                        rowDelimiter = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(conColl);
                    }
                    WriteLog(string.Format("Overriding delimiter for last entry: {0}",
                        FlatFileConnectionManagerUtils.DelimiterToReadable(rowDelimiter)));
                    // The old last column ended the row; since new columns now follow it, it must
                    // end with the column delimiter instead.
                    if (fltColumns.Count > 0)
                    {
                        // set the last column delimiter
                        fltColumns[fltColumns.Count - 1].ColumnDelimiter = delimiter;
                    }
                    for (var i = 0; i < fltColumnsCount; i++)
                    {
                        var column = columns[i];
                        var currentColumn = GetMappedColumn(column.Name);
                        if (!string.IsNullOrEmpty(currentColumn))
                        {
                            var c = fltColumns.Add();
                            ((RuntimeWrapper.IDTSName100)c).Name = currentColumn;
                            c.ColumnType = "Delimited";
                            c.ColumnDelimiter = delimiter;
                            c.TextQualified = true;
                        }
                    }
                    // The new last column takes the row delimiter so each row still ends the way
                    // the connection defines.
                    fltColumns[fltColumns.Count - 1].ColumnDelimiter = rowDelimiter;
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(conColl))
                {
                    // One width per dynamic column, taken by position; three dynamic columns use
                    // colWidth[0] to colWidth[2].
                    var colWidth = GetColumnWidthList(fltColumnsCount);
                    for (var i = 0; i < fltColumnsCount; i++)
                    {
                        var column = columns[i];
                        var currentColumn = GetMappedColumn(column.Name);
                        if (!string.IsNullOrEmpty(currentColumn))
                        {
                            var c = fltColumns.Add();
                            ((RuntimeWrapper.IDTSName100)c).Name = currentColumn;
                            c.ColumnType = "FixedWidth";
                            c.ColumnWidth = colWidth[i];
                            c.TextQualified = true;
                        }
                    }
                }
                else if (DynamicFlatFileUtils.IsRaggedRight(conColl))
                {
                    var colWidth = GetColumnWidthList(fltColumnsCount);
                    // In ragged-right files the last column is delimited; without a row delimiter,
                    // the existing last column's delimiter is taken as the row delimiter and that
                    // column becomes fixed width using the first width.
                    var delimiter = DynamicFlatFileUtils.GetRowDelimiter(conColl);
                    if (string.IsNullOrEmpty(delimiter))
                    {
                        var fltColumn = fltColumns[fltColumns.Count - 1];
                        delimiter = fltColumn.ColumnDelimiter;
                        fltColumn.ColumnDelimiter = string.Empty;
                        fltColumn.ColumnType = "FixedWidth";
                        fltColumn.ColumnWidth = colWidth[0];
                    }
                    for (var i = 0; i < fltColumnsCount; i++)
                    {
                        var column = columns[i];
                        var currentColumn = GetMappedColumn(column.Name);
                        if (!string.IsNullOrEmpty(currentColumn))
                        {
                            var c = fltColumns.Add();
                            ((RuntimeWrapper.IDTSName100)c).Name = currentColumn;
                            c.ColumnType = "FixedWidth";
                            c.ColumnWidth = colWidth[i];
                            c.TextQualified = true;
                        }
                    }
                    // After the fixed-width columns are appended, the new last column is switched
                    // to delimited with the row delimiter, keeping the ragged-right shape.
                    var lastColumn = fltColumns[fltColumns.Count - 1];
                    lastColumn.ColumnType = "Delimited";
                    lastColumn.ColumnDelimiter = delimiter;
                }
                else
                {
                    // Thrown after ShipConnection, so the component already points at the copy;
                    // Restore switches it back through RestoreConnection.
                    throw new Exception("Invalid delimiter type.");
                }
                base.Setup();
            }

            /// <summary>
            /// Copies the type onto the flat-file column with the mapped name in the current
            /// connection, then updates the pipeline column through the base; an unmapped column is
            /// ignored entirely, and an empty flat-file column list skips only the connection
            /// update.
            /// </summary>
            public override void SetColumnType(string column, RuntimeWrapper.DataType dataType, int maximumWidth, int precision, int scale, int codepage)
            {
                var originalColumn = GetMappedColumn(column);
                if (string.IsNullOrEmpty(originalColumn))
                {
                    return;
                }
                var fltColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                if (fltColumns.Count > 0)
                {
                    var fltColumn = (RuntimeWrapper.IDTSConnectionManagerFlatFileColumn100)fltColumns[originalColumn];
                    fltColumn.DataType = dataType;
                    fltColumn.MaximumWidth = maximumWidth;
                    fltColumn.DataPrecision = precision;
                    fltColumn.DataScale = scale;
                }
                base.SetColumnType(column, dataType, maximumWidth, precision, scale, codepage);
            }

            /// <summary>
            /// Drops the mapped flat-file column only while a copied connection is in use, so the
            /// original connection's columns are not touched.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                var destColumn = GetMappedColumn(name);
                if (!string.IsNullOrEmpty(_connectionID) && !string.IsNullOrEmpty(destColumn))
                {
                    var fltColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    fltColumns.Remove(destColumn);
                }
                base.RemoveColumn(name);
            }

            /// <summary>
            /// RestoreConnection clears _connectionID, after which RemoveColumn stops editing
            /// flat-file columns, so it runs after base.Restore.
            /// </summary>
            protected override void Restore()
            {
                base.Restore();
                RestoreConnection();
            }

            /// <summary>
            /// Seeds the ColumnWidth property from the connection's last column when absent, then
            /// reads it literally or from the named variable and expands it into count widths.
            /// </summary>
            private int[] GetColumnWidthList(int count)
            {
                if (!HasProperty(Consts.ColumnWidth))
                {
                    var flatFileColumns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    // only add the last column's width to the configuration
                    AddProperty(Consts.ColumnWidth, flatFileColumns[flatFileColumns.Count - 1].ColumnWidth);
                }
                var columnWidth = Convert.ToString(HasProperty(Consts.IsColWidthVariable) &&
                    Convert.ToBoolean(GetProperty(Consts.IsColWidthVariable))
                        ? GetVariable((string)GetProperty(Consts.ColumnWidth))
                        : GetProperty(Consts.ColumnWidth));
                return DynamicFlatFileUtils.GetColumnWidthList(columnWidth, count);
            }

            /// <summary>
            /// Adds a new connection manager with the same creation name, copies the settings into
            /// it and points runtime connection 0 at the copy, remembering the original ID; if the
            /// copy fails, the new connection is removed and the exception rethrown, leaving the
            /// component on the original.
            /// </summary>
            private void ShipConnection()
            {
                var connection = ConnectionManager;
                var connectionCopy = Utils.GetConnectionManager(Connections.Add(connection.CreationName));
                try
                {
                    DynamicFlatFileUtils.CopyConnection(connection, connectionCopy);
                    _connectionID = connection.ID;
                    ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = connectionCopy.ID;
                }
                catch
                {
                    Connections.Remove(connectionCopy.ID);
                    throw;
                }
            }

            /// <summary>
            /// Does nothing when no connection was shipped; otherwise points runtime connection 0
            /// back at the original and clears the ID, so a second call is a no-op.
            /// </summary>
            private void RestoreConnection()
            {
                if (string.IsNullOrEmpty(_connectionID)) return;
                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = _connectionID;
                _connectionID = string.Empty;
            }
        }
    }
}
