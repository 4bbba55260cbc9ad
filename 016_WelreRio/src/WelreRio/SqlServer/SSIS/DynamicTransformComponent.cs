/*
 * Base class for dynamic transform components. It gives them configuration loaded from a package
 * variable, and type changes that reach both output columns and dynamic columns. LoadConfiguration
 * turns the variable's value, which may be a collection, an ADO Recordset or a DataSet, into an
 * array of case-insensitive Hashtables, one per row. GetConfiguration caches that array for the
 * instance, GetColumnConfiguration indexes the rows by input column name, and the per-row
 * GetConfiguration overload reads a required key.
 */
using System;
using System.Collections;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using ADODB;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Linq;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        /// <summary>
        /// Dynamic transform component.
        /// This is base class for all dynamic transform components.
        /// </summary>
        // ---------------------------------------------------------------------
        internal abstract class DynamicTransformComponent : DynamicComponent
        {
            /// <summary>
            /// Configuration rows loaded once per instance; null until the first GetConfiguration
            /// call.
            /// </summary>
            private Hashtable[] m_configCols;

            public static class Consts
            {
                public const string ColConfigVariable = "ColumnConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
            }

            // -----------------------------------------------------------------
            public DynamicTransformComponent(MainPipe pipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variables, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipeline, connections, variables, componentEvents, log, properties)
            {
            }

            // -----------------------------------------------------------------
            public override bool SetupThunk()
            {
                RemoveThunk();
                // Returns false because nothing was added; the shown subclasses call this first
                // and return true only when they add a column.
                return false;
            }

            /// <summary>
            /// Overwrite base method to support assignment of column types.
            /// Transform components automatically add new columns based on selected columns.
            /// </summary>
            // -----------------------------------------------------------------
            public override void SetColumnType(string name, DataType type, int length, int precision, int scale, int codepage)
            {
                // Change regular columns
                IDTSOutputColumn100 column = GetOutput().OutputColumnCollection[name];
                column.SetDataTypeProperties(type, length, precision, scale, codepage);

                // Change dynamic columns, skip log column
                IDTSOutputColumn100 evColumn = GetDynamicColumns().Find(name);
                // Only a dynamic column that still has the DT_WSTR length 250 type, as assigned by
                // the AddColumn of the term wrappers, is passed on to its owning component. For
                // example, a dynamic column already typed as DT_I4 is left alone.
                if (evColumn != null && evColumn.DataType == DataType.DT_WSTR && evColumn.Length == 250)
                    ((DynamicComponent)evColumn.CustomPropertyCollection[DynamicComponent.ComponentCol].Value).
                        SetColumnType(name, type, length, precision, scale, codepage);
            }

            // -----------------------------------------------------------------
            protected Hashtable[] GetConfiguration(string configVariable)
            {
                // The first call loads the rows under the g_syncRoot lock and stores them, and
                // later calls on the same instance return the stored array.
                if (m_configCols == null)
                    lock (g_syncRoot)
                        m_configCols = LoadConfiguration(configVariable);
                return m_configCols;
            }

            // -----------------------------------------------------------------
            private Hashtable[] LoadConfiguration(string configVariable)
            {
                // build up list of configuration
                ArrayList configCols = new ArrayList();

                string varName = (string)GetProperty(configVariable);
                // An unset property or a null variable yields an empty array rather than an error,
                // so a component without configuration simply has no rows.
                if (string.IsNullOrEmpty(varName))
                    return new Hashtable[0];

                object varValue = GetVariable(varName);
                if (varValue == null)
                    return new Hashtable[0];

                // Hashtable/ArrayList/Array
                if (varValue is ICollection)
                {
                    // A collection is copied as is, and its elements must be Hashtables or the
                    // later ToArray throws an InvalidCastException.
                    configCols = new ArrayList((ICollection)varValue);
                }
                // Recordset
                else if (varValue is Recordset)
                {
                    Recordset configRS = (Recordset)varValue;
                    // An empty recordset has both BOF and EOF set, so MoveFirst is skipped there;
                    // otherwise the cursor is rewound so that rows already read are copied too.
                    if (!(configRS.BOF && configRS.EOF))
                        configRS.MoveFirst();

                    // copy all recordset
                    while (!configRS.EOF)
                    {
                        Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                        foreach (Field col in configRS.Fields)
                        {
                            string value = GetTrimmedString(col.Value);
                            // Values are trimmed, and fields that are null or blank after trimming
                            // are left out of the row, so a later lookup sees them as missing.
                            if (!string.IsNullOrEmpty(value))
                                config[col.Name] = value;
                        }
                        configCols.Add(config);

                        configRS.MoveNext();
                    }
                }
                else if (varValue is DataSet)
                {
                    // Only the first table of the DataSet is read, and its rows are copied with
                    // the same trimming rule.
                    DataTable dt = ((DataSet)varValue).Tables[0];
                    int rowsCount = dt.Rows.Count;
                    for (int i = 0; i < rowsCount; i++)
                    {
                        DataRow row = dt.Rows[i];

                        Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                        foreach (DataColumn col in dt.Columns)
                        {
                            string value = GetTrimmedString(row[col]);
                            if (!string.IsNullOrEmpty(value))
                                config[col.ColumnName] = value;
                        }
                        configCols.Add(config);
                    }
                }
                else
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, varName, "object name", varValue != null ? varValue.ToString() : "<null>"));

                Hashtable[] ret = (Hashtable[])configCols.ToArray(typeof(Hashtable));

                // Each loaded row is then written to the log as key=value pairs. For example, a
                // row with InputColumn " Name " and an empty ResultColumn becomes
                // {InputColumn=Name} and is logged as InputColumn=Name;.
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogLoadedConfig_1P, varName));
                foreach (Hashtable table in ret)
                {
                    string rec = string.Empty;
                    foreach (DictionaryEntry entry in table)
                        rec += $"{entry.Key}={entry.Value};";
                    WriteLog(rec);
                }

                return ret;
            }

            // -----------------------------------------------------------------
            protected Hashtable GetColumnConfiguration()
            {
                Hashtable cols = new Hashtable(StringComparer.OrdinalIgnoreCase);
                foreach (Hashtable config in GetConfiguration(Consts.ColConfigVariable))
                {
                    // index by input column name
                    string col = GetTrimmedString(config[Consts.ConfigInputCol]);
                    // Rows are keyed by their trimmed InputColumn value, ignoring case. Rows
                    // without one are dropped, and when two rows name the same column the later
                    // one wins.
                    if (!string.IsNullOrEmpty(col))
                        cols[col] = config;
                }
                return cols;
            }

            // -----------------------------------------------------------------
            private string GetTrimmedString(object value)
            {
                if (value == null)
                    return null;

                return value.ToString().Trim();
            }

            // -----------------------------------------------------------------
            protected object GetConfiguration(Hashtable column, string configKey)
            {
                object value = column[configKey];
                if (value is string &&
                    string.IsNullOrEmpty((string)value))
                    value = null;
                // A missing key and an empty string are both treated as absent and raise an
                // ApplicationException naming the component and the key, so callers get a non-null
                // value or an exception.
                if (value == null)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, configKey, "configuration item", "<null>"));
                return value;
            }

            /// <summary>
            /// Helper method for detecting true value in custom property based on Yes/True values.
            /// </summary>
            // -----------------------------------------------------------------
            public static bool IsValueTrue(object prop)
            {
                bool ok = false;

                if (prop != null)
                {
                    string s = prop.ToString();
                    // String.Equals compares ordinally and case-sensitively, so only the exact
                    // YesValue or TrueValue strings count, and null gives false.
                    ok = (s.Equals(DynamicComponentNames.YesValue) ||
                        s.Equals(DynamicComponentNames.TrueValue));
                }
                return ok;
            }
        }
    }
}
