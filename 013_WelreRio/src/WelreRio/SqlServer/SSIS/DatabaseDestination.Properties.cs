/*
 * Exposes the destination component's configuration to the rest of the partial class: static
 * resource text for display, the action kinds, the names of its custom properties and schema
 * columns, and internal getters. Most getters read a custom property through componentHelper on
 * every access, so nothing is cached and a changed property is seen at once. Others return the
 * connection, temp table names, mappings and DatabaseRecognize fields assigned elsewhere in the
 * class. Timeout and the mapping checks read those fields, so they need them to be set before use.
 */
using System;
using System.Data;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
    {
        /// <summary>
        /// Browsable(false) hides this from a property grid; the text comes from the resource
        /// class, so it follows the resources rather than being fixed in code.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return global::Res.DatabaseDestination.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return global::Res.DatabaseDestination.DisplayName;
            }
        }

        /// <summary>
        /// SQL action types
        /// </summary>
        public enum ActionTypes
        {
            Insert = 0,
            Update = 1,
            Delete = 2,
            Upsert = 3,
            Merge = 4
        }

        /// <summary>
        /// Constants
        /// </summary>
        internal static class Consts
        {
            public const string DbConnection = "IDbConnection";

            public const string AdoNetConnectionType = "ADO.NET";
            public const string OleDbConnectionType = "OLEDB";
            public const string OdbcConnectionType = "ODBC";
            public const string PostgresConnectionType = "POSTGRESQL";

            public const string Action = "Action";
            public const string Table = "DestinationTable";
            public const string BatchSize = "BatchSize";
            public const string Timeout = "Timeout";
            public const string BeforeScript = "BeforeScript";
            public const string AfterScript = "AfterScript";
            public const string ObjectColumnsNames = "ObjectColumnsNames";
            public const string PrimaryKeys = "PrimaryKeys";
            public const string IdentityColumns = "IdentityColumns";
            public const string IdentityInsert = "IdentityInsert";
            public const string KeepNulls = "KeepNulls";
            public const string CustomSettings = "CustomSettings";
            public const string TempSchema = "TempSchema";
            public const string OverrideMatchClause = "OverrideMatchClause";
            public const string FastLoadOptions = "FastLoadOptions";
            public const string DefaultCodePage = "DefaultCodePage";
            // read by DataFlowTaskPlus's dynamic Database Destination: the property holding the configured destination, the row-kind column
            public const string ConfigurationParameters = "ConfigurationParameters";
            public const string FlowRowType = "FlowRowType";

            /// <summary>
            /// Column names looked up in OLE DB schema rowsets, kept apart from the custom property
            /// names above.
            /// </summary>
            public const string ColumnNameInOleDbSchema = "COLUMN_NAME";
            public const string DbTypeInOleDbSchema = "DATA_TYPE";

            public const string LCIDInOleDbSchema = "COLUMN_LCID";
            public const string ColumnNameInRowset = "DBCOLUMN_NAME";
            public const string ColatingSequenceInRowset = "DBCOLUMN_COLLATINGSEQUENCE";

            public const string FireTriggers = "FIRE_TRIGGERS";
            public const string OldColumnPrefix = "OLD_";

            public const int DefaultTimeout = 60;
            /// <summary>
            /// Seven fractional digits keep the full tick precision of DateTime when a value is
            /// written as text.
            /// </summary>
            public const string DateTimeStringFormat = "yyyy-MM-dd HH:mm:ss.fffffff";
            /// <summary>
            /// Custom TimeSpan formats need the colons and dot escaped; hh is only the hours part,
            /// so days are not included in the text.
            /// </summary>
            public const string TimeSpanStringFormat = @"hh\:mm\:ss\.fffffff";
            /// <summary>
            /// K appends the offset, for example +02:00, so the value keeps its offset.
            /// </summary>
            public const string DateTimeOffsetStringFormat = "yyyy-MM-dd HH:mm:ss.fffffff K";
        }

        public delegate void DynamicLogging(string log);

        internal DatabaseDestination.ActionTypes Action
        {
            get
            {
                // Insert is passed with the property name to the helper that reads the value as an
                // ActionTypes.
                return componentHelper.GetPropertyValue(Consts.Action, ActionTypes.Insert);
            }
        }

        internal System.Data.Common.DbConnection Connection
        {
            get
            {
                return connection;
            }
        }

        internal string Table
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.Table);
            }
        }

        internal string TempTable
        {
            get
            {
                return tempTable;
            }
        }

        internal string TempTableToDelete
        {
            get
            {
                return tempTableToDelete;
            }
        }

        internal int BatchSize
        {
            get
            {
                // The helper is given 1 along with the property name.
                return componentHelper.GetPropertyValue<int>(Consts.BatchSize, 1);
            }
        }

        internal int Timeout
        {
            get
            {
                // The cast expects the property to hold a boxed int; any other type throws here.
                int timeout = (int)componentHelper.GetProperty(Consts.Timeout).Value;

                // A value below 1 falls back to the connection's own timeout: 0 or -5 gives
                // connection.ConnectionTimeout, 30 gives 30. That fallback needs connection to be
                // set.
                return timeout >= 1 ? timeout : connection.ConnectionTimeout;
            }
        }

        internal string BeforeScript
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.BeforeScript);
            }
        }

        internal string AfterScript
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.AfterScript);
            }
        }

        internal bool IdentityInsert
        {
            get
            {
                return componentHelper.GetPropertyValue<bool>(Consts.IdentityInsert);
            }
        }

        internal bool KeepNulls
        {
            get
            {
                return componentHelper.GetPropertyValue<bool>(Consts.KeepNulls);
            }
        }

        internal string CustomSettings
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.CustomSettings);
            }
        }

        internal string TempSchema
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.TempSchema);
            }
        }

        internal string OverrideMatchClause
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.OverrideMatchClause);
            }
        }

        internal string FastLoadOptions
        {
            get
            {
                return componentHelper.GetPropertyAsString(Consts.FastLoadOptions);
            }
        }

        internal int DefaultCodePage
        {
            get
            {
                return componentHelper.GetPropertyValue<int>(Consts.DefaultCodePage);
            }
        }

        internal DatabaseDestinationMappings ExecutionMappings
        {
            get
            {
                return executionMappings;
            }
        }

        internal bool HasBulkUpdateMappings
        {
            get
            {
                // Counts the staging update mappings, while HasUpdateMappings below counts the
                // exec ones; both throw if executionMappings has not been assigned yet.
                return ExecutionMappings.UpdateMappingsStaging.Count > 0;
            }
        }

        internal bool HasUpdateMappings
        {
            get
            {
                return ExecutionMappings.UpdateMappingsExec.Count > 0;
            }
        }

        [Browsable(false)]
        public string[] ObjectColumnsNames
        {
            get
            {
                // Splits on commas and drops empty pieces without trimming: "a,,b" gives a and b,
                // "a, b" gives a and " b", and an empty string gives an empty array.
                return componentHelper.GetPropertyAsString(Consts.ObjectColumnsNames).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        internal DatabaseRecognize DatabaseRecognize
        {
            get
            {
                return databaseRecognize;
            }
        }

        /// <summary>
        /// Rebuilt on each access from the external metadata of the first input only, keeping the
        /// collection's order.
        /// </summary>
        internal System.Collections.Generic.List<string> ExternalColumns
        {
            get
            {
                // Index 0 assumes the component has at least one input.
                IDTSInput100 input = ComponentMetaData.InputCollection[0];
                int count = input.ExternalMetadataColumnCollection.Count;
                System.Collections.Generic.List<string> columns = new System.Collections.Generic.List<string>();

                for (int i = 0; i < count; i++)
                {
                    string column = input.ExternalMetadataColumnCollection[i].Name;

                    // Columns whose names begin with either prefix are left out, so the list holds
                    // only the other external columns; the test is case-sensitive.
                    if (!column.StartsWith("__CozyProcessID") && !column.StartsWith("__CozyRowID"))
                        columns.Add(column);
                }

                return columns;
            }
        }
    }
}
