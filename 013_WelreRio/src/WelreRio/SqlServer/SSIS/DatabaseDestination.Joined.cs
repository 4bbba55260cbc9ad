using System;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Members of the joined Database Destination that its slices call and that no slice holds
    /// (written from their callers; see the project's join map).
    /// </summary>
    public partial class DatabaseDestination
    {
        /// <summary>Alias of the staging table in the generated statements ("src"."column" in a custom match clause).</summary>
        internal const string SourceKeyWord = DDCustomWhereClause.Consts.SourceTablePrefix;

        /// <summary>Alias of the destination table in the generated statements ("dest"."column" in a custom match clause).</summary>
        internal const string TargetKeyWord = DDCustomWhereClause.Consts.DestinationTablePrefix;

        /// <summary>The component's one runtime connection.</summary>
        internal static class ConnectionName
        {
            public const string Destination = "Destination";
        }

        /// <summary>Columns of a reader's schema table.</summary>
        internal static class DbFields
        {
            public const string SchemaName = "ColumnName";
            public const string SchemaSize = "ColumnSize";
        }

        /// <summary>Property names the mappings read.</summary>
        internal static class CustomPropertyName
        {
            public const string Action = Consts.Action;
            public const string OverrideMatchClause = Consts.OverrideMatchClause;
            public const string MetadataColumns = "MetadataColumns";
            public const string ErrorOutputMetadataColumns = "ErrorOutputMetadataColumns";
        }

        /// <summary>
        /// Names the OLE DB schema check reads: the OLE DB COLUMNS rowset's column names, the
        /// parameter names of its error message, and the OLE DB connection's inner members it
        /// reaches by reflection (OLE DB runs on Windows only).
        /// </summary>
        internal static class PipelineResources
        {
            public const string CONNECTION_ADO_OBJECT = "_innerConnection";
            public const string METHOD_DBINFO = "GetSessionObject";
            public const string PROPERTY_SCHEMA_ROWSET = "IDBSchemaRowset";
            public const string SCHEMA_COLUMNNAME = "COLUMN_NAME";
            public const string SCHEMA_PROVIDERTYPE = "DATA_TYPE";
            public const string SCHEMA_DATASOURCETYPE = "SS_DATATYPE";
            public const string SCHEMA_ALLOWSDBNULL = "DATETIME_PRECISION";
            public const string SCHEMA_LCID = "COLUMN_LCID";
            public const string DATACONVERSION_TYPES = "Types";
            public const string DATACONVERSION_RESTRICTIONS = "Restrictions";
        }

        private string tempTableToDelete;

        private DbCommand _beforeScriptCommands;

        private DbCommand _afterScriptCommands;

        private bool _acceptDupes;

        private string ccSelectedProvider;

        private System.Collections.Generic.List<string> ccTableNames;

        private bool odbcIdentityInsertOn;

        private DbCommand finalCommand;

        private DbCommand finalResultsCommand;

        /// <summary>Runs the before script, if any, ahead of the action's own preparation.</summary>
        private void PrepareExecution()
        {
            if (_beforeScriptCommands != null)
                _beforeScriptCommands.ExecuteNonQuery();
        }

        /// <summary>Closes the writers that are still open, then runs the after script, if any.</summary>
        private void CompleteExecution()
        {
            foreach (IDisposable writer in new IDisposable[] { oleDbBulkCopy, odbcWriter, pgsqlWriter, sqlBatchReader })
                if (writer != null)
                    writer.Dispose();
            oleDbBulkCopy = null;
            pgsqlWriter = null;
            sqlBatchReader = null;

            finalCommand = _afterScriptCommands;
            _afterScriptCommands = null;
            ExecuteFinalCommand();
        }

        /// <summary>Drops the object a previous row-by-row upsert left behind, if any, and sets up its select.</summary>
        private void DropExecTable()
        {
            if (!string.IsNullOrWhiteSpace(oracleObjectName))
            {
                using (var command = OracleCommands.SetupDropObjectCommand(this, oracleObjectName, false))
                    command.ExecuteNonQuery();
                oracleObjectName = null;
            }
            SetupSelectCommand();
        }
    }
}
