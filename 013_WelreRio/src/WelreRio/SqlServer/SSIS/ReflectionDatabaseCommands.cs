/*
 * Builds parameterized INSERT, UPDATE, DELETE and SELECT commands for a DatabaseDestination across
 * several database providers, reaching each provider's classes by reflection rather than by
 * compile-time reference. Each Setup method creates a command on dest.Connection. It finds the
 * provider's parameter class by name inside the connection's own assembly. It then adds one
 * parameter per mapped column while appending the matching SQL text. Postgre parameters are built
 * with a parameterless constructor and given a DataTypeName string taken from the column types;
 * every other listed provider uses a (string, type enum, int) constructor fed an integer code from
 * getDBType. UPDATE, DELETE and SELECT get their WHERE text and its parameters from GetWhereList,
 * which reads either the where mappings or an override match clause.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Has no fields, so every method works only on its arguments and on the destination passed in.
	/// </summary>
	static class ReflectionDatabaseCommands
	{
        /// <summary>
        /// The column list holds each insert-mapping key, and the VALUES list holds the provider
        /// placeholder built from the mapped value, which is also the parameter name. For Oracle
        /// with mappings Id→p1 and Name→p2 on table T, the text is INSERT INTO T (Id, Name) VALUES
        /// (CAST(:p1 AS varchar2(1000)), CAST(:p2 AS varchar2(1000))).
        /// </summary>
        internal static DbCommand SetupInsertCommand(DatabaseDestination dest, DatabaseType type, string connectionObjectType, string dbTypeObject)
		{
			string insertListPars = string.Empty;
			string counters = string.Empty;
			
            DbConnection conn = dest.Connection;
            Type obConnType = conn.GetType();
            // The class is looked up in the connection's assembly and namespace, so
            // connectionObjectType must be the bare class name; the resulting type is what
            // parameters are built from, both through the constructor search and through the
            // Postgre path.
            Type cmdType = obConnType.Assembly.GetType(obConnType.Namespace + "." + connectionObjectType);
            ConstructorInfo cmdCtor = null;
			
            string p = string.Empty;
			
			// In every case {0} is later replaced by the mapped value, so the placeholder name
			// always equals the name given to the parameter itself.
			switch(type)
			{
				case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    p = "CAST(:{0} AS varchar2(1000))";
					break;
				
				case DatabaseType.MySql:
				    p = "?{0}";
					break;
				
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                // Here the VALUES list gets "?name" while the column list, as for every type, gets
                // the bare column name; for key "Id" and value "p1" the parts become "Id" and "?p1".
                case DatabaseType.Postgre:
                    p = "?{0}";
                    break;

                case DatabaseType.Ase:
                    p = "?{0}";
                    break;

                case DatabaseType.Teradata:
                    p = "?{0}";
                    break;
            }
			
            DbCommand insertCommand = conn.CreateCommand();
            insertCommand.Connection = conn;
            insertCommand.CommandTimeout = dest.Timeout;
            
            Dictionary<string, string> postgreTypes = null;
            PropertyInfo postgreTypesSetter = null;
    
            // Postgre parameters are typed by a type-name string rather than a numeric code, so
            // the table's column types are read once here and DataTypeName is found on the
            // parameter class; only one of postgreTypesSetter and cmdCtor is set.
            if (type == DatabaseType.Postgre)
            {
                postgreTypes = PostrgeDatabaseCommands.GetColumnTypes(conn, dest.Table);
                postgreTypesSetter = cmdType.GetProperty("DataTypeName");
            }
            else
            {
                // dbTypeObject names the provider's type enum in the same namespace; the
                // constructor is matched exactly on (string, that enum, int), which then receive
                // the parameter name, the type code and the column length.
                Type paramType = obConnType.Assembly.GetType(obConnType.Namespace + "." + dbTypeObject);
                cmdCtor = cmdType.GetConstructor(new Type[] { typeof(string), paramType, typeof(int) });
            }

            // Metadata is fetched by key from the first input's external columns, so every
            // insert-mapping key must name an external metadata column.
            IDTSExternalMetadataColumnCollection100 externalMetadata = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            Dictionary<string, string> inserts = dest.ExecutionMappings.InsertMappingsExec;
            foreach (string key in inserts.Keys)
			{
				IDTSExternalMetadataColumn100 columnMeta = externalMetadata[key];
				string value = inserts[key];           						

                DbParameter newpar;

                if (type == DatabaseType.Postgre)
                {
                    newpar = CreatePostgreParameter(key, value, cmdType, postgreTypes, postgreTypesSetter);
                }
                else
                {
                    // The column's SSIS buffer type is first turned into a .NET type, and then
                    // into the provider's integer type code.
                    Type dataRecordType = DatabaseDestination.BufferTypeToDataRecordType(columnMeta.DataType);
                    int dbType = getDBType(type, dataRecordType);
                    newpar = cmdCtor.Invoke(new Object[] { value, dbType, columnMeta.Length }) as DbParameter;
                }

                // Each parameter is added in the same loop pass as its placeholder, so the
                // collection order matches the text order; this matters wherever a provider binds
                // ? placeholders by position.
                insertCommand.Parameters.Add(newpar);

                // A separator is added only once a column is already present, so neither list
                // starts with a comma; with no insert mappings both lists stay empty and the text
                // ends in () VALUES ().
                if (!string.IsNullOrEmpty(insertListPars))
				{
					insertListPars = insertListPars + ", ";
					counters = counters + ", ";
				}

				insertListPars = insertListPars + key;
				counters = counters + string.Format(p, value);
			}
			insertCommand.CommandType = CommandType.Text;

            insertCommand.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", dest.Table, insertListPars, counters);

            return insertCommand;
		}

        internal static DbCommand SetupUpdateCommand(DatabaseDestination dest, DatabaseType type, string connectionObjectType, string dbTypeObject)
		{
            string s = string.Empty;

            DbConnection conn = dest.Connection;
            DbCommand updateCommand = conn.CreateCommand();
            updateCommand.Connection = conn;
            updateCommand.CommandTimeout = dest.Timeout;
            
            Type obConnType = conn.GetType();
            Type cmdType = obConnType.Assembly.GetType(obConnType.Namespace + "." + connectionObjectType);
            ConstructorInfo cmdCtor = null;
    
            string updateFormat = getAssignClause(type);
            // Unlike the insert path, column types come from DatabaseCommands.GetColumnTypes, and
            // they are read for every provider even though only the Postgre branch below uses
            // them.
            Dictionary<string, string> columnTypes = DatabaseCommands.GetColumnTypes(dest, conn);
            PropertyInfo postgreTypesSetter = null;

            if (type == DatabaseType.Postgre)
            {
                postgreTypesSetter = cmdType.GetProperty("DataTypeName");
            }
            else
            {
                Type paramType = obConnType.Assembly.GetType(obConnType.Namespace + "." + dbTypeObject);
                cmdCtor = cmdType.GetConstructor(new Type[] { typeof(string), paramType, typeof(int) });
            }

            IDTSExternalMetadataColumnCollection100 externalMetadata = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            Dictionary<string, string> updates = dest.ExecutionMappings.UpdateMappingsExec;
            foreach (string key in updates.Keys)
			{
				IDTSExternalMetadataColumn100 columnMeta = externalMetadata[key];
				string value = updates[key];                

                DbParameter newpar;

                if (type == DatabaseType.Postgre)
                {
                    newpar = CreatePostgreParameter(key, value, cmdType, columnTypes, postgreTypesSetter);
                }
                else
                {
                    Type dataRecordType = DatabaseDestination.BufferTypeToDataRecordType(columnMeta.DataType);
                    int dbType = getDBType(type, dataRecordType);
                    newpar = cmdCtor.Invoke(new Object[] { value, dbType, columnMeta.Length }) as DbParameter;
                }

                updateCommand.Parameters.Add(newpar);

                // getAssignClause places the column in {0} and the parameter name in {1}; items
                // are joined with commas.
                string cstatement = string.Format(updateFormat, key, value);
				if (!string.IsNullOrEmpty(s))
				{
					s = s + ", ";
				}
				s = s + cstatement;
			}
			
            // The WHERE parameters are appended only after all SET parameters, which keeps the
            // collection in the same order as the placeholders in SET ... WHERE. GetWhereList uses
            // cmdCtor or postgreTypesSetter, whichever matches type; the other one is null.
            string wstatement = GetWhereList(dest, type, updateCommand, cmdType, cmdCtor, postgreTypesSetter);

            updateCommand.CommandType = CommandType.Text;
            updateCommand.CommandText = string.Format("UPDATE {0} SET {1} WHERE ({2})", dest.Table, s, wstatement);

            return updateCommand;
		}

        /// <summary>
        /// The only parameters are those added by GetWhereList; the setup otherwise mirrors the
        /// update path.
        /// </summary>
        internal static DbCommand SetupDeleteCommand(DatabaseDestination dest, DatabaseType type, string connectionObjectType, string dbTypeObject)
		{
            DbConnection conn = dest.Connection;
            DbCommand deleteCommand = conn.CreateCommand();
            deleteCommand.Connection = conn;
            deleteCommand.CommandTimeout = dest.Timeout;

            Type obConnType = conn.GetType();
            Type cmdType = obConnType.Assembly.GetType(obConnType.Namespace + "." + connectionObjectType);
            ConstructorInfo cmdCtor = null;

            PropertyInfo postgreTypesSetter = null;

            if (type == DatabaseType.Postgre)
            {
                postgreTypesSetter = cmdType.GetProperty("DataTypeName");
            }
            else
            {
                Type paramType = obConnType.Assembly.GetType(obConnType.Namespace + "." + dbTypeObject);
                cmdCtor = cmdType.GetConstructor(new Type[] { typeof(string), paramType, typeof(int) });
            }

            string wstatement = GetWhereList(dest, type, deleteCommand, cmdType, cmdCtor, postgreTypesSetter);
            deleteCommand.CommandType = CommandType.Text;
            deleteCommand.CommandText = string.Format("DELETE FROM {0} WHERE ({1})", dest.Table, wstatement);

            return deleteCommand;
		}

        /// <summary>
        /// The query returns a row holding the constant 1 for each matching record, so no column
        /// values are read.
        /// </summary>
        internal static DbCommand SetupSelectCommand(DatabaseDestination dest, DatabaseType type, string connectionObjectType, string dbTypeObject)
        {
            DbConnection conn = dest.Connection;
            DbCommand selectCommand = conn.CreateCommand();
            selectCommand.Connection = conn;
            selectCommand.CommandTimeout = dest.Timeout;

            Type obConnType = conn.GetType();
            Type cmdType = obConnType.Assembly.GetType(obConnType.Namespace + "." + connectionObjectType);
            ConstructorInfo cmdCtor = null;

            PropertyInfo postgreTypesSetter = null;

            if (type == DatabaseType.Postgre)
            {
                postgreTypesSetter = cmdType.GetProperty("DataTypeName");
            }
            else
            {
                Type paramType = obConnType.Assembly.GetType(obConnType.Namespace + "." + dbTypeObject);
                cmdCtor = cmdType.GetConstructor(new Type[] { typeof(string), paramType, typeof(int) });
            }

            string wstatement = GetWhereList(dest, type, selectCommand, cmdType, cmdCtor, postgreTypesSetter);
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = string.Format("SELECT 1 FROM {0} WHERE ({1})", dest.Table, wstatement);

            return selectCommand;
        }

        /// <summary>
        /// Gives the column=parameter format used for SET items, and in GetWhereList for ordinary
        /// match conditions. {0} is the column and {1} the parameter name; a type not listed gets
        /// an empty string.
        /// </summary>
        static string getAssignClause(DatabaseType type)
		{
			string result = string.Empty;			
			switch(type)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    result = "{0}=:{1}";
                    break;
                case DatabaseType.MySql:
					result = "{0}=?{1}";
					break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
				    result = "{0}=:{1}";
					break;
			    case DatabaseType.Ase:
				    result = "{0}=@{1}";
					break;
                case DatabaseType.Teradata:
                    result = "{0}=:{1}";
                    break;
            }
			
			return result;
		}

		/// <summary>
		/// Gives the format GetWhereList uses when DbUtils.ShouldUseLike selects it for a column,
		/// with the same layout as getAssignClause: column in {0}, parameter name in {1}.
		/// </summary>
		static string getWhereClause(DatabaseType type)
		{
			string result = string.Empty;			
			switch(type)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    result = "{0}=:{1}";
                    break;
                case DatabaseType.MySql:
					result = "{0}=?{1}";
					break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
				result = "{0}=:{1}";
					break;
				case DatabaseType.Ase:
					result = "{0}=@{1}";
					break;
                case DatabaseType.Teradata:
                    result = "{0}=:{1}";
                    break;

            }
			return result;
		}

        /// <summary>
        /// Gives the single-placeholder format handed to GetCustomClauseStatement for override
        /// clauses: Oracle and OracleDb use :name, and every other listed type uses ?name.
        /// </summary>
        static string getParameterClause(DatabaseType type)
        {
            string result = string.Empty;
            switch (type)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    result = ":{0}";
                    break;
                case DatabaseType.MySql:
                    result = "?{0}";
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Postgre:
                    result = "?{0}";
                    break;
                case DatabaseType.Ase:
                    result = "?{0}";
                    break;
                case DatabaseType.Teradata:
                    result = "?{0}";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gives the substring test handed to GetCustomClauseStatement. INSTR takes the searched
        /// text first, while LOCATE takes the sought text first, so the swapped placeholders make
        /// both forms test whether {0} occurs within {1}.
        /// </summary>
        static string getLikeClause(DatabaseType type)
        {
            string result = string.Empty;
            switch (type)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Ase:
                case DatabaseType.Teradata:
                case DatabaseType.Postgre:
                    result = "INSTR({1}, {0}) <> 0";
                    break;
                case DatabaseType.MySql:
                    result = "LOCATE({0},{1}) > 0";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Tells GetCustomClauseStatement whether placeholders may carry names: every listed type
        /// except Teradata returns true, and unlisted types fall back to false.
        /// </summary>
        static bool supportsNamedParameters(DatabaseType type)
        {
            bool result = false;
            switch (type)
            {
                case DatabaseType.Oracle:
                case DatabaseType.OracleDb:
                    result = true;
                    break;
                case DatabaseType.MySql:
                    result = true;
                    break;
                case DatabaseType.DB2:
                case DatabaseType.Informix:
                case DatabaseType.Ase:
                    result = true;
                    break;
                case DatabaseType.Postgre:
                    result = true;
                    break;
                case DatabaseType.Teradata:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Dispatches to the per-provider mapper. Postgre has no case and would get 0, but every
        /// call here sits in a branch that excludes Postgre, whose parameters are typed by name
        /// instead.
        /// </summary>
        static int getDBType(DatabaseType type, Type vtType)
        {
            int result = 0;

            switch (type)
            {
                case DatabaseType.Oracle:
                    result = GetOracleType(vtType);
                    break;
                case DatabaseType.OracleDb:
                    result = GetOracleDbType(vtType);
                    break;
                case DatabaseType.MySql:
                    result = GetMySqlType(vtType);
                    break;
                case DatabaseType.DB2:
                    result = GetDB2Type(vtType);
                    break;
                case DatabaseType.Informix:
                    result = GetInformixType(vtType);
                    break;
                case DatabaseType.Ase:
                    result = GetAseType(vtType);
                    break;
                case DatabaseType.Teradata:
                    result = GetTeradataType(vtType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// byte[], Guid and DateTimeOffset all report TypeCode.Object, so Type.GetTypeCode cannot
        /// tell them apart and each gets a fixed code first; every other type is mapped from its
        /// TypeCode by DbUtils. Each mapper below follows the same pattern with its own provider's
        /// codes.
        /// </summary>
        static int GetOracleType(Type vtType)
        {
            int nType = 0;

            if (vtType == typeof(byte[]))
                nType = 2;
            else if (vtType == typeof(Guid))
                nType = 15;
            else if (vtType == typeof(DateTimeOffset))
                nType = 18;
            else
                nType = (int)DbUtils.GetOracleType(Type.GetTypeCode(vtType));

            return nType;
        }

        public static int GetOracleDbType(Type vtType)
        {
            int nType = 0;

            if (vtType == typeof(byte[]))
                nType = 102;
            else if (vtType == typeof(Guid))
                nType = 120;
            else if (vtType == typeof(DateTimeOffset))
                nType = 123;
            else
                nType = (int)DbUtils.GetOracleDbType(Type.GetTypeCode(vtType));

            return nType;
        }

        static int GetMySqlType(Type vtType)
        {
            int nType;

            if (vtType == typeof(byte[]))
                nType = 252;
            else if (vtType == typeof(Guid))
                nType = 854;
            else if (vtType == typeof(DateTimeOffset))
                nType = 7;
            else
                nType = (int)DbUtils.GetMySqlDbType(Type.GetTypeCode(vtType));

            return nType;
        }

        public static int GetDB2Type(Type vtType)
        {
            int nType;

            if (vtType == typeof(byte[]))
                nType = 22;
            else if (vtType == typeof(Guid))
                nType = 13;
            else if (vtType == typeof(DateTimeOffset))
                nType = 11;
            else
                nType = (int)DbUtils.GetDB2Type(Type.GetTypeCode(vtType));

            return nType;
        }

        static int GetInformixType(Type vtType)
        {
            int nType;

            if (vtType == typeof(byte[]))
                nType = 110;
            else if (vtType == typeof(Guid))
                nType = 13;
            else if (vtType == typeof(DateTimeOffset))
                nType = 211;
            else
                nType = (int)DbUtils.GetIfxType(Type.GetTypeCode(vtType));

            return nType;
        }

        static int GetAseType(Type vtType)
        {
            int nType;

            if (vtType == typeof(byte[]))
                nType = -3;
            else if (vtType == typeof(Guid))
                nType = 12;
            else if (vtType == typeof(DateTimeOffset))
                nType = -203;
            else
                nType = (int)DbUtils.GetAseDbType(Type.GetTypeCode(vtType));

            return nType;
        }

        static int GetTeradataType(Type vtType)
        {
            int result;

            if (vtType == typeof(byte[]))
                result = 380;
            else if (vtType == typeof(Guid))
                result = 390;
            else if (vtType == typeof(DateTimeOffset))
                result = 370;
            else
                result = (int)DbUtils.GetTdType(Type.GetTypeCode(vtType));

            return result;
        }

        /// <summary>
        /// Creates the parameter with the class's parameterless constructor, names it after the
        /// mapped value, and writes a type name through dbTypeProp. The key must be present in
        /// columnTypes, otherwise the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public static DbParameter CreatePostgreParameter(string key, string value, Type cmdType, Dictionary<string, string> columnTypes, PropertyInfo dbTypeProp)
        {
            DbParameter parameter = Activator.CreateInstance(cmdType) as DbParameter;
            parameter.ParameterName = value;

            string colType = columnTypes[key];

            // Don't use Interval - use own conversion
            if (colType == "interval" || colType == "time without time zone")
                colType = "Time";

            // Timestamps        
            else if (colType == "Date" || colType == "timestamp with time zone")
                colType = "TimestampTZ";

            // The renaming above matches exact, case-sensitive text: interval or time without time
            // zone becomes Time, Date or timestamp with time zone becomes TimestampTZ, and any
            // other name, such as integer, passes through unchanged.
            dbTypeProp.SetValue(parameter, colType, null);

            return parameter;
        }

        /// <summary>
        /// Builds the WHERE text and adds its parameters to objcommand, which the caller then wraps
        /// in parentheses. With no override clause, each where mapping gives one condition and the
        /// conditions are joined by " and ".
        /// </summary>
        public static string GetWhereList(DatabaseDestination dest, DatabaseType type, DbCommand objcommand, Type cmdType, ConstructorInfo cmdCtor, PropertyInfo postgreTypesSetter, string prefix = "")
        {
            // The prefix is prepended to the format itself, so it lands before the column in each
            // condition: for Oracle, prefix t. and mappings Id→p1 and Code→p3 give t.Id=:p1 and
            // t.Code=:p3.
            string wname = prefix + getAssignClause(type);
            string wlike = prefix + getWhereClause(type);
            Dictionary<string, string> columnTypes = DatabaseCommands.GetColumnTypes(dest, dest.Connection);

            IDTSExternalMetadataColumnCollection100 externalMetadata = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            DatabaseDestinationMappings mappings = dest.ExecutionMappings;
            string wstatement = string.Empty;

            string overrideClause = dest.OverrideMatchClause;
            // A null, empty or whitespace-only override clause falls back to the where mappings;
            // if those are also empty, the list is empty and the caller's text ends in WHERE ().
            if (string.IsNullOrWhiteSpace(overrideClause))
            {
                Dictionary<string, string> wheres = mappings.WhereMappingsExec;
                foreach (string key in wheres.Keys)
                {
                    IDTSExternalMetadataColumn100 columnMeta = externalMetadata[key];
                    string value = wheres[key];

                    DbParameter newpar;

                    if (type == DatabaseType.Postgre)
                    {
                        newpar = CreatePostgreParameter(key, value, cmdType, columnTypes, postgreTypesSetter);
                    }
                    else
                    {
                        Type recordtype = DatabaseDestination.BufferTypeToDataRecordType(columnMeta.DataType);
                        int dbType = getDBType(type, recordtype);
                        newpar = cmdCtor.Invoke(new Object[] { value, dbType, columnMeta.Length }) as DbParameter;
                    }

                    objcommand.Parameters.Add(newpar);

                    // DbUtils.ShouldUseLike decides, per column and using the column types,
                    // whether the getWhereClause format is used instead of the getAssignClause
                    // one.
                    string cstatement = string.Format(DbUtils.ShouldUseLike(key, columnTypes) ? wlike : wname, key, value);
                    if (!string.IsNullOrEmpty(wstatement))
                    {
                        wstatement = wstatement + " and ";
                    }
                    wstatement = wstatement + cstatement;
                }
            }
            else
            {
                List<string> paramColumns;
                List<string> paramNames;
                // The override text is turned into SQL using the prefix and the provider's
                // substring, placeholder and named-parameter rules. The two out lists are read in
                // parallel by index, so paramNames must be at least as long as paramColumns.
                wstatement = mappings.GetCustomClauseStatement(overrideClause, dest.ExternalColumns, getLikeClause(type), getParameterClause(type), supportsNamedParameters(type), prefix, out paramColumns, out paramNames);
                // Each listed column gets one parameter, named from its paired entry and typed as
                // in the mapping branch, so a column listed twice gets two parameters.
                for (int i = 0; i < paramColumns.Count; i++)
                {
                    string key = paramColumns[i];
                    string value = paramNames[i];

                    IDTSExternalMetadataColumn100 columnMeta = externalMetadata[key];

                    DbParameter newpar;
                    if (type == DatabaseType.Postgre)
                    {
                        newpar = CreatePostgreParameter(key, value, cmdType, columnTypes, postgreTypesSetter);
                    }
                    else
                    {
                        Type recordtype = DatabaseDestination.BufferTypeToDataRecordType(columnMeta.DataType);
                        int dbType = getDBType(type, recordtype);
                        newpar = cmdCtor.Invoke(new Object[] { value, dbType, columnMeta.Length }) as DbParameter;
                    }
                    objcommand.Parameters.Add(newpar);
                }
            }
            return wstatement;
        }
    }
}
