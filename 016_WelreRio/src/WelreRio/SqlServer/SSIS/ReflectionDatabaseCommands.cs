/*
 * Builds INSERT, UPDATE, DELETE and SELECT commands for a destination component whose database
 * client classes are found only at run time. Each Setup method creates a command from the
 * component's connection and looks up the provider's command and parameter classes by simple name
 * in that connection's assembly. It then adds one parameter per mapped column, with Postgre taking
 * its own parameter path. UPDATE, DELETE and SELECT get their criteria from GetWhereList, which
 * appends its parameters to the same command after any already added. The small format helpers
 * supply per-database quoting and placeholder prefixes, and GetDbType turns a .NET record type
 * into a provider type code.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds no fields; each method works only from its arguments and the component passed in, so
    /// every call yields a new, independent command.
    /// </summary>
    internal static class ReflectionDatabaseCommands
    {
        /// <summary>
        /// Builds INSERT INTO table (columns) VALUES (placeholders) from InsertMappingsExec, where
        /// the mapping key fills the column list and the mapped value names the parameter. Example
        /// for MySql with mappings A→p1 and B→p2: the lists become "A,B" and "?p1,?p2", giving
        /// INSERT INTO T (A,B) VALUES (?p1,?p2).
        /// </summary>
        internal static DbCommand SetupInsertCommand(DatabaseDestination dataFlowComponent, DatabaseType databaseType, string dbCommandClass, string dbParameterClass)
        {
            // The column list and the placeholder list grow in lockstep, one entry each per
            // mapping, so position n in one always matches position n in the other.
            string columnNamesDesParam = string.Empty;
            string paramNamesDesParam = string.Empty;

            DbConnection connection = dataFlowComponent.Connection;
            Type connectionType = connection.GetType();
            // The class is resolved as namespace-of-connection plus the given simple name within
            // the connection's own assembly, so dbCommandClass must be an unqualified name from
            // that provider; Assembly.GetType returns null when nothing matches.
            Type commandClassType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbCommandClass);
            ConstructorInfo dbParameterConstruct = null;
            string columnNameFormat = string.Empty;
            string paramNameFormat = string.Empty;

            // Chooses quoting for column names and the prefix for placeholders. A database type
            // not listed keeps both formats empty, and string.Format with an empty format returns
            // an empty string, so both lists stay empty.
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    columnNameFormat = "\"{0}\""; paramNameFormat = ":{0}";
                    break;
                case DatabaseType.MySql:
                    columnNameFormat = "{0}"; paramNameFormat = "?{0}";
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
                    columnNameFormat = "\"{0}\""; paramNameFormat = "?{0}";
                    break;
                case DatabaseType.Ase:
                    columnNameFormat = "[{0}]"; paramNameFormat = "?{0}";
                    break;
                case DatabaseType.Teradata:
                    columnNameFormat = "\"{0}\""; paramNameFormat = "{0}";
                    break;
                default:
                    break;
            }

            DbCommand dbInsCommand = connection.CreateCommand();
            dbInsCommand.Connection = connection;
            // DbCommand.CommandTimeout is in seconds, so the component's Timeout is taken in that
            // unit.
            dbInsCommand.CommandTimeout = dataFlowComponent.Timeout;

            Dictionary<string, string> pgColTypes = null;
            PropertyInfo pgValueProp = null;

            // Postgre reads the table's column types once, keyed by column name, for use in every
            // parameter; the other databases instead resolve a constructor taking (name, provider
            // type code, size) once so the loop can reuse it.
            if (databaseType == DatabaseType.Postgre)
            {
                pgColTypes = PostrgeDatabaseCommands.GetColumnTypes(connection, dataFlowComponent.Table);
                pgValueProp = commandClassType.GetProperty("Value");
            }
            else
            {
                Type dbParamType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbParameterClass);
                // GetConstructor returns null when no public constructor has exactly these
                // parameter types; the Invoke call in the loop then fails.
                dbParameterConstruct = commandClassType.GetConstructor(new Type[] { typeof(string), dbParamType, typeof(int) });
            }

            // Only input 0 is read; its external metadata columns are looked up by the mapping
            // keys, so every key must name one of them.
            IDTSExternalMetadataColumnCollection100 columnsIn = dataFlowComponent.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            //get all the mappings for INSERT
            Dictionary<string, string> executionCols = dataFlowComponent.ExecutionMappings.InsertMappingsExec;
            // The order of the dictionary keys fixes the order of parameters in the collection and
            // of placeholders in the text; both follow the same pass, so they stay aligned.
            foreach (string bufferCol in executionCols.Keys)
            {
                IDTSExternalMetadataColumn100 column = columnsIn[bufferCol];
                string dbCol = executionCols[bufferCol];

                DbParameter parameter;
                if (databaseType == DatabaseType.Postgre)
                    parameter = CreatePostgreParameter(bufferCol, dbCol, commandClassType, pgColTypes, pgValueProp);
                else
                {
                    // The column's buffer data type becomes a .NET record type, then a provider
                    // code; the size given to the constructor is the metadata column's Length.
                    Type recordType = DatabaseDestination.BufferTypeToDataRecordType(column.DataType);
                    int dbType = GetDbType(databaseType, recordType);
                    parameter = dbParameterConstruct.Invoke(new object[] { dbCol, dbType, column.Length }) as DbParameter;
                }
                dbInsCommand.Parameters.Add(parameter);

                //map columns and param names for DB command
                if (!string.IsNullOrEmpty(columnNamesDesParam))
                {
                    columnNamesDesParam += ",";
                    paramNamesDesParam += ",";
                }
                columnNamesDesParam += string.Format(columnNameFormat, bufferCol);
                paramNamesDesParam += string.Format(paramNameFormat, dbCol);
            }

            dbInsCommand.CommandType = System.Data.CommandType.Text;
            // The table name is placed as given, with no quoting added here.
            dbInsCommand.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", dataFlowComponent.Table, columnNamesDesParam, paramNamesDesParam);
            return dbInsCommand;
        }

        /// <summary>
        /// Builds UPDATE table SET ... WHERE ..., where the SET list comes from UpdateMappingsExec
        /// through the per-database template and the criteria from GetWhereList. Example for Oracle
        /// with mapping Name→p1: the SET item is "Name"=:p1, giving UPDATE T SET "Name"=:p1 WHERE
        /// followed by the criteria.
        /// </summary>
        internal static DbCommand SetupUpdateCommand(DatabaseDestination dataFlowComponent, DatabaseType databaseType, string dbCommandClass, string dbParameterClass)
        {
            string columnNamesDesParam = string.Empty;

            DbConnection connection = dataFlowComponent.Connection;
            DbCommand dbCommand = connection.CreateCommand();
            dbCommand.Connection = connection;
            dbCommand.CommandTimeout = dataFlowComponent.Timeout;

            Type connectionType = connection.GetType();
            Type commandClassType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbCommandClass);
            ConstructorInfo dbParameterConstruct = null;

            // The template takes the mapping key as {0} and the mapped parameter name as {1}.
            string wildcardString = GetWildcardString(databaseType);
            // Column types are fetched for every database type, though only the Postgre branch of
            // this loop reads them.
            Dictionary<string, string> colTypes = DatabaseCommands.GetColumnTypes(dataFlowComponent, connection);
            PropertyInfo pgValueProp = null;

            // Same split as in SetupInsertCommand: a value property for Postgre, a three-argument
            // constructor for the others.
            if (databaseType == DatabaseType.Postgre)
                pgValueProp = commandClassType.GetProperty("Value");
            else
            {
                Type dbParamType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbParameterClass);
                dbParameterConstruct = commandClassType.GetConstructor(new Type[] { typeof(string), dbParamType, typeof(int) });
            }

            IDTSExternalMetadataColumnCollection100 columnsIn = dataFlowComponent.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            //get all the mappings for UPDATE
            Dictionary<string, string> mappedColumns = dataFlowComponent.ExecutionMappings.UpdateMappingsExec;
            // All SET parameters are added here before GetWhereList appends the WHERE parameters,
            // so the collection holds SET parameters first, in the same order as in the text.
            foreach (string bufferCol in mappedColumns.Keys)
            {
                IDTSExternalMetadataColumn100 column = columnsIn[bufferCol];
                string dbCol = mappedColumns[bufferCol];

                DbParameter parameter;
                if (databaseType == DatabaseType.Postgre)
                    parameter = CreatePostgreParameter(bufferCol, dbCol, commandClassType, colTypes, pgValueProp);
                else
                {
                    Type recordType = DatabaseDestination.BufferTypeToDataRecordType(column.DataType);
                    int dbType = GetDbType(databaseType, recordType);
                    parameter = dbParameterConstruct.Invoke(new object[] { dbCol, dbType, column.Length }) as DbParameter;
                }
                dbCommand.Parameters.Add(parameter);

                //map columns and param names for DB command
                string columnExp = string.Format(wildcardString, bufferCol, dbCol);
                // Items are joined with commas; with an empty template (unlisted database type)
                // each item is empty and no comma is ever added.
                if (!string.IsNullOrEmpty(columnNamesDesParam))
                    columnNamesDesParam += ",";
                columnNamesDesParam += columnExp;
            }

            // An empty sChar means the criteria templates get no prefix.
            string where = GetWhereList(dataFlowComponent, databaseType, dbCommand, commandClassType, dbParameterConstruct, pgValueProp, string.Empty);

            dbCommand.CommandType = System.Data.CommandType.Text;
            dbCommand.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}", dataFlowComponent.Table, columnNamesDesParam, where);
            return dbCommand;
        }

        /// <summary>
        /// Builds DELETE FROM table WHERE ..., with every parameter coming from GetWhereList.
        /// Example for MySql, where mapping Id→k1 and no override clause: DELETE FROM T WHERE
        /// Id=?k1.
        /// </summary>
        internal static DbCommand SetupDeleteCommand(DatabaseDestination dataFlowComponent, DatabaseType databaseType, string dbCommandClass, string dbParameterClass)
        {
            DbConnection connection = dataFlowComponent.Connection;
            DbCommand dbCommand = connection.CreateCommand();
            dbCommand.Connection = connection;
            dbCommand.CommandTimeout = dataFlowComponent.Timeout;

            Type connectionType = connection.GetType();
            Type commandClassType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbCommandClass);
            ConstructorInfo dbParameterConstruct = null;
            PropertyInfo pgParameterProp = null;

            // The Postgre value property and the constructor for other databases are looked up
            // exactly as for UPDATE and handed to GetWhereList.
            if (databaseType == DatabaseType.Postgre)
                pgParameterProp = commandClassType.GetProperty("Value");
            else
            {
                Type dbParamType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbParameterClass);
                dbParameterConstruct = commandClassType.GetConstructor(new Type[] { typeof(string), dbParamType, typeof(int) });
            }

            string where = GetWhereList(dataFlowComponent, databaseType, dbCommand, commandClassType, dbParameterConstruct, pgParameterProp, string.Empty);

            dbCommand.CommandType = System.Data.CommandType.Text;
            dbCommand.CommandText = string.Format("DELETE FROM {0} WHERE {1}", dataFlowComponent.Table, where);
            return dbCommand;
        }

        /// <summary>
        /// Same construction as SetupDeleteCommand, but the text reads SELECT * FROM table WHERE
        /// ..., returning every column of the matching rows.
        /// </summary>
        internal static DbCommand SetupSelectCommand(DatabaseDestination dataFlowComponent, DatabaseType databaseType, string dbCommandClass, string dbParameterClass)
        {
            DbConnection connection = dataFlowComponent.Connection;
            DbCommand dbCommand = connection.CreateCommand();
            dbCommand.Connection = connection;
            dbCommand.CommandTimeout = dataFlowComponent.Timeout;

            Type connectionType = connection.GetType();
            Type commandClassType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbCommandClass);
            ConstructorInfo dbParameterConstruct = null;
            PropertyInfo pgParameterProp = null;

            if (databaseType == DatabaseType.Postgre)
                pgParameterProp = commandClassType.GetProperty("Value");
            else
            {
                Type dbParamType = connectionType.Assembly.GetType(connectionType.Namespace + "." + dbParameterClass);
                dbParameterConstruct = commandClassType.GetConstructor(new Type[] { typeof(string), dbParamType, typeof(int) });
            }

            string where = GetWhereList(dataFlowComponent, databaseType, dbCommand, commandClassType, dbParameterConstruct, pgParameterProp, string.Empty);

            dbCommand.CommandType = System.Data.CommandType.Text;
            dbCommand.CommandText = string.Format("SELECT * FROM {0} WHERE {1}", dataFlowComponent.Table, where);
            return dbCommand;
        }

        /// <summary>
        /// Returns the equality template for one criterion or SET item, {0} being the column and
        /// {1} the parameter name. Example for Ase with column Qty and parameter q: [Qty]=?q.
        /// Unlisted database types get an empty template.
        /// </summary>
        private static string GetWildcardString(DatabaseType databaseType)
        {
            string wildcardString = string.Empty;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    wildcardString = "\"{0}\"=:{1}";
                    break;
                case DatabaseType.MySql:
                    wildcardString = "{0}=?{1}";
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
                    wildcardString = "\"{0}\"=?{1}";
                    break;
                case DatabaseType.Ase:
                    wildcardString = "[{0}]=?{1}";
                    break;
                case DatabaseType.Teradata:
                    wildcardString = "\"{0}\"={1}";
                    break;
                default:
                    break;
            }
            return wildcardString;
        }

        /// <summary>
        /// Matches GetWildcardString for every database except Ase, whose template uses LIKE in
        /// place of '='. GetWhereList picks this one when DbUtils.ShouldUseLike holds for the
        /// column, so for the other databases the choice changes nothing.
        /// </summary>
        private static string GetNewWildcardString(DatabaseType databaseType)
        {
            string wildcardString = string.Empty;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    wildcardString = "\"{0}\"=:{1}";
                    break;
                case DatabaseType.MySql:
                    wildcardString = "{0}=?{1}";
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
                    wildcardString = "\"{0}\"=?{1}";
                    break;
                case DatabaseType.Ase:
                    wildcardString = "[{0}] LIKE ?{1}";
                    break;
                case DatabaseType.Teradata:
                    wildcardString = "\"{0}\"={1}";
                    break;
                default:
                    break;
            }
            return wildcardString;
        }

        /// <summary>
        /// Column-name template used only for override match clauses: double quotes for every
        /// listed type except MySql, which is left bare; unlisted types get an empty template.
        /// </summary>
        private static string GetColumnNameFmt(DatabaseType databaseType)
        {
            string columnNameFormat = string.Empty;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Ase:
                case DatabaseType.Teradata:
                case DatabaseType.Postgre:
                    columnNameFormat = "\"{0}\"";
                    break;
                case DatabaseType.MySql:
                    columnNameFormat = "{0}";
                    break;
                default:
                    break;
            }
            return columnNameFormat;
        }

        /// <summary>
        /// Placeholder template for override match clauses: a colon prefix for Oracle and OracleDb,
        /// '?' for MySql, DB2, Informix, Postgre and Ase, and the bare name for Teradata.
        /// </summary>
        private static string GetParamNameFmt(DatabaseType databaseType)
        {
            string paramNameFormat = string.Empty;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    paramNameFormat = ":{0}";
                    break;
                case DatabaseType.MySql:
                    paramNameFormat = "?{0}";
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
                    paramNameFormat = "?{0}";
                    break;
                case DatabaseType.Ase:
                    paramNameFormat = "?{0}";
                    break;
                case DatabaseType.Teradata:
                    paramNameFormat = "{0}";
                    break;
                default:
                    break;
            }
            return paramNameFormat;
        }

        /// <summary>
        /// True for every listed type except Teradata; unlisted types also get false. The flag is
        /// passed to GetCustomClauseStatement with the two templates above.
        /// </summary>
        private static bool IsParamPlaceholderEnabled(DatabaseType databaseType)
        {
            var addParamPlaceholder = false;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                case DatabaseType.MySql:
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Ase:
                case DatabaseType.Postgre:
                    addParamPlaceholder = true;
                    break;
                case DatabaseType.Teradata:
                    addParamPlaceholder = false;
                    break;
                default:
                    break;
            }
            return addParamPlaceholder;
        }

        /// <summary>
        /// Dispatches to the mapper for the given database; the second argument is the .NET record
        /// type despite its name. Postgre and unlisted types fall to the default and get 0, while
        /// Postgre parameters are built by CreatePostgreParameter without a type code.
        /// </summary>
        private static int GetDbType(DatabaseType databaseType, Type dataFlowComponent)
        {
            int lParam = 0;
            switch (databaseType)
            {
                case DatabaseType.Oracle:
                    lParam = GetOracleType(dataFlowComponent);
                    break;
                case DatabaseType.OracleDb:
                    lParam = GetOracleDbType(dataFlowComponent);
                    break;
                case DatabaseType.MySql:
                    lParam = GetMySqlDbType(dataFlowComponent);
                    break;
                case DatabaseType.DB2:
                    lParam = GetDB2Type(dataFlowComponent);
                    break;
                case DatabaseType.Informix:
                    lParam = GetInformixType(dataFlowComponent);
                    break;
                case DatabaseType.Ase:
                    lParam = GetAseType(dataFlowComponent);
                    break;
                case DatabaseType.Teradata:
                    lParam = GetTeradataType(dataFlowComponent);
                    break;
                default:
                    break;
            }
            return lParam;
        }

        /// <summary>
        /// Type.GetTypeCode returns TypeCode.Object for byte[], Guid and DateTimeOffset alike, so
        /// these three get fixed codes before any lookup; every other type goes through DbUtils
        /// keyed by its TypeCode.
        /// </summary>
        private static int GetOracleType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 2;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 15;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 18;
            else
                lParam = (int)DbUtils.GetOracleType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape as GetOracleType, with OracleDb's fixed codes and DbUtils.GetOracleDbType for
        /// all other types.
        /// </summary>
        public static int GetOracleDbType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 102;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 120;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 123;
            else
                lParam = (int)DbUtils.GetOracleDbType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape for MySql: fixed codes for the three types TypeCode cannot tell apart,
        /// DbUtils.GetMySqlDbType for the rest.
        /// </summary>
        private static int GetMySqlDbType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 252;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 854;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 7;
            else
                lParam = (int)DbUtils.GetMySqlDbType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape for DB2, falling back to DbUtils.GetDB2Type.
        /// </summary>
        public static int GetDB2Type(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 22;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 13;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 11;
            else
                lParam = (int)DbUtils.GetDB2Type(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape for Informix, falling back to DbUtils.GetIfxType.
        /// </summary>
        private static int GetInformixType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 110;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 13;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 211;
            else
                lParam = (int)DbUtils.GetIfxType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape for Ase; some of its fixed codes are negative, so a negative result is a
        /// valid code here.
        /// </summary>
        private static int GetAseType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = -3;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 12;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = -203;
            else
                lParam = (int)DbUtils.GetAseDbType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Same shape for Teradata, falling back to DbUtils.GetTdType.
        /// </summary>
        private static int GetTeradataType(Type dataFlowComponent)
        {
            int lParam;
            if (dataFlowComponent == typeof(byte[]))
                lParam = 380;
            else if (dataFlowComponent == typeof(Guid))
                lParam = 390;
            else if (dataFlowComponent == typeof(DateTimeOffset))
                lParam = 370;
            else
                lParam = (int)DbUtils.GetTdType(Type.GetTypeCode(dataFlowComponent));
            return lParam;
        }

        /// <summary>
        /// Creates an instance of the given type with its parameterless constructor, names it
        /// dbCol, and sets the given property to the column's type name from colTypes. Date type
        /// names become PostrgeDatabaseCommands.ConvertToDate and timestamp names
        /// ConvertToDateTime; any other name passes through unchanged. Example: a column typed
        /// "date" gets ConvertToDate.
        /// </summary>
        public static DbParameter CreatePostgreParameter(string bufferCol, string dbCol, Type dbParamType, Dictionary<string, string> colTypes, PropertyInfo valueProp)
        {
            var param = System.Activator.CreateInstance(dbParamType) as DbParameter;
            param.ParameterName = dbCol;

            // The dictionary indexer throws KeyNotFoundException when colTypes has no entry for
            // bufferCol, so every mapped buffer column must appear there.
            var pgVal = colTypes[bufferCol];
            // Each target value accepts two spellings: the constant from PostrgeDatabaseCommands
            // and a literal type name.
            if (pgVal == PostrgeDatabaseCommands.ConvertToData || pgVal == "date")
            {
                pgVal = PostrgeDatabaseCommands.ConvertToDate;
            }
            else if (pgVal == PostrgeDatabaseCommands.ConvertToDateTimeWithoutTimeZone || pgVal == "timestamp with time zone")
            {
                pgVal = PostrgeDatabaseCommands.ConvertToDateTime;
            }

            valueProp.SetValue(param, pgVal, null);
            return param;
        }

        /// <summary>
        /// Returns the criteria text and appends one parameter per referenced column to dbCommand.
        /// Without an override clause, it joins per-column templates from WhereMappingsExec with
        /// AND. With one, GetCustomClauseStatement expands the override text and reports which
        /// buffer and database columns it uses, so parameters can be added for them. sChar is
        /// prefixed to each template.
        /// </summary>
        public static string GetWhereList(DatabaseDestination dataFlowComponent, DatabaseType databaseType,
            DbCommand dbCommand, Type dbParamType, ConstructorInfo dbParamConstructor, PropertyInfo pgValueProp, string sChar = "")
        {
            // Example for Oracle with empty sChar: both templates are "{0}"=:{1}; only Ase gets
            // two different templates.
            string wildcardClause = sChar + GetWildcardString(databaseType);
            string newWildcardClause = sChar + GetNewWildcardString(databaseType);
            // Column types serve two uses below: the values of Postgre parameters and the
            // ShouldUseLike choice for each criterion.
            Dictionary<string, string> colTypes = DatabaseCommands.GetColumnTypes(dataFlowComponent, dataFlowComponent.Connection);

            IDTSExternalMetadataColumnCollection100 columnsIn =
                dataFlowComponent.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            DatabaseDestinationMappings mappings = dataFlowComponent.ExecutionMappings;

            string where = string.Empty;

            //build criteria in Where clause
            string overrideMatchClause = dataFlowComponent.OverrideMatchClause;
            // A null, empty or whitespace-only override counts as absent.
            if (string.IsNullOrWhiteSpace(overrideMatchClause))
            {
                Dictionary<string, string> executionCols = mappings.WhereMappingsExec;
                foreach (string bufferCol in executionCols.Keys)
                {
                    IDTSExternalMetadataColumn100 column = columnsIn[bufferCol];
                    string dbCol = executionCols[bufferCol];

                    DbParameter parameter;
                    if (databaseType == DatabaseType.Postgre)
                        parameter = CreatePostgreParameter(bufferCol, dbCol, dbParamType, colTypes, pgValueProp);
                    else
                    {
                        Type recordType = DatabaseDestination.BufferTypeToDataRecordType(column.DataType);
                        int dbType = GetDbType(databaseType, recordType);
                        parameter = dbParamConstructor.Invoke(new object[] { dbCol, dbType, column.Length }) as DbParameter;
                    }
                    dbCommand.Parameters.Add(parameter);

                    // Example for Ase when ShouldUseLike holds for column Name mapped to w1: the
                    // criterion is [Name] LIKE ?w1.
                    string wildcardExp = string.Format(DbUtils.ShouldUseLike(bufferCol, colTypes) ? newWildcardClause : wildcardClause, bufferCol, dbCol);

                    // Criteria are joined with AND; an empty WhereMappingsExec leaves the result
                    // as an empty string.
                    if (!string.IsNullOrEmpty(where))
                        where += " AND ";
                    where += wildcardExp;
                }
            }
            else
            {
                // The override path uses separate column and placeholder templates plus the
                // placeholder flag, in place of the combined templates above.
                string columnNameFmt = GetColumnNameFmt(databaseType);
                string paramNameFmt = GetParamNameFmt(databaseType);
                bool addParamPlaceholder = IsParamPlaceholderEnabled(databaseType);

                List<string> bufferColumns;
                List<string> dbColumns;

                where = mappings.GetCustomClauseStatement(overrideMatchClause, dataFlowComponent.ExternalColumns, columnNameFmt, paramNameFmt, addParamPlaceholder, sChar,
                    out bufferColumns, out dbColumns);

                // bufferColumns[i] pairs with dbColumns[i], so dbColumns must have at least as
                // many entries; parameters are added in the order of these lists.
                for (int i = 0; i < bufferColumns.Count; i++)
                {
                    string bufferCol = bufferColumns[i];
                    string dbCol = dbColumns[i];

                    IDTSExternalMetadataColumn100 column = columnsIn[bufferCol];

                    DbParameter parameter;
                    if (databaseType == DatabaseType.Postgre)
                        parameter = CreatePostgreParameter(bufferCol, dbCol, dbParamType, colTypes, pgValueProp);
                    else
                    {
                        Type recordType = DatabaseDestination.BufferTypeToDataRecordType(column.DataType);
                        int dbType = GetDbType(databaseType, recordType);
                        parameter = dbParamConstructor.Invoke(new object[] { dbCol, dbType, column.Length }) as DbParameter;
                    }

                    dbCommand.Parameters.Add(parameter);
                }
            }

            return where;
        }
    }
}
