/*
 * Produces T-SQL DDL text for a SQL Server table from catalog-view rows. GetSqlSelectColumns and
 * GetSqlSelectIndexes return parameterised queries (@p1 schema, @p2 table, and @p3 partition
 * destination for indexes), and their result rows are passed to GetColumn and GetIndex. GetColumn
 * builds one column definition, using GetColumnType for the sized type text. GetIndex builds a
 * CREATE INDEX statement and queries the index's columns through the given SsisConnection.
 * Identifiers are wrapped with SsisConnection.MakeSqlBracket, and the class keeps no state.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class Scripter
  {
    // columns of GetSqlSelectIndexes' rows that DBPartitions reads by name: the index name, and the index type
    // (tinyint, 1 = clustered) of the primary-key row
    public const string INDEX_NAME = "index_name";
    public const string IS_PRIMARY_KEY = "index_type";

    public Scripter()
    {
    }

    /// <summary>
    /// Rows come back in column_id order. For system_type_id 240 the type join uses user_type_id,
    /// so such columns get their own type schema and name. The LEFT JOINs leave the computed,
    /// identity, default and XML-collection fields NULL for columns that lack them.
    /// </summary>
    public static string GetSqlSelectColumns() => "SELECT C.name AS column_name, C.system_type_id AS type_id, TY.type_schema, TY.type_name, C.max_length, C.precision, C.scale, C.collation_name, C.is_nullable, C.is_rowguidcol, C.is_identity, C.is_computed, C.is_replicated, CC.definition AS computed_def, CC.is_persisted, IC.seed_value, IC.increment_value, DC.definition AS default_def, C.is_xml_document, XSC.xml_collection_schema, XSC.xml_collection_name FROM sys.columns AS C INNER JOIN (SELECT TTY.user_type_id, TS.name AS type_schema, TTY.name AS type_name FROM sys.types AS TTY INNER JOIN sys.schemas AS TS ON TTY.schema_id = TS.schema_id ) AS TY ON TY.user_type_id = CASE C.system_type_id WHEN 240 THEN C.user_type_id ELSE C.system_type_id END INNER JOIN  sys.tables AS T ON C.object_id = T.object_id INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id LEFT JOIN sys.computed_columns AS CC ON C.object_id = CC.object_id AND C.column_id = CC.column_id LEFT JOIN sys.identity_columns AS IC ON C.object_id = IC.object_id AND C.column_id = IC.column_id LEFT JOIN sys.default_constraints AS DC ON C.default_object_id = DC.object_id LEFT JOIN (SELECT XXSC.xml_collection_id , XS.name AS xml_collection_schema, XXSC.name AS xml_collection_name FROM sys.xml_schema_collections AS XXSC INNER JOIN sys.schemas AS XS ON XXSC.schema_id = XS.schema_id ) AS XSC ON C.xml_collection_id = XSC.xml_collection_id WHERE S.name = @p1 AND T.name = @p2 ORDER BY C.column_id";

    public static string GetSqlSelectIndexes(bool includeUKConstraints) => string.Format("SELECT S.name AS schema_name, T.name AS table_name, I.Name AS index_name, I.index_id, I.type AS index_type, I.is_unique, I.ignore_dup_key, I.fill_factor, I.is_padded, I.allow_row_locks, I.allow_page_locks, ST.no_recompute, FG.name AS filegroup FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.stats AS ST ON T.object_id = ST.object_id AND I.index_id = ST.stats_id INNER JOIN sys.destination_data_spaces AS DDS ON I.data_space_id = DDS.partition_scheme_id INNER JOIN sys.filegroups AS FG ON DDS.data_space_id = FG.data_space_id WHERE I.is_primary_key <> {0} AND S.name = @p1 AND T.name = @p2 AND DDS.destination_id = @p3", includeUKConstraints ? (object) 0 : (object) 1);

    /// <summary>
    /// Builds one column definition from a GetSqlSelectColumns row. A true flag in the row selects
    /// the computed form: name, AS definition, optional PERSISTED and NOT NULL, then collation.
    /// Otherwise the type, ROWGUIDCOL, IDENTITY, collation, NULL or NOT NULL, and DEFAULT clauses
    /// are appended in that order. Casting a DBNull flag to bool throws InvalidCastException.
    /// </summary>
    public static string GetColumn(DataRow dr)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendFormat("{0}", (object) SsisConnection.MakeSqlBracket(dr[af.S.A.bme(1616479756)]));
      if ((bool) dr[af.S.A.bme(1616422822)])
      {
        string computedDefinition = Convert.ToString(dr[af.S.A.bme(1616422804)]);
        // An empty definition leaves just the bracketed name.
        if (!string.IsNullOrEmpty(computedDefinition))
        {
          stringBuilder.AppendFormat(" AS {0}", (object) computedDefinition);
          // NOT NULL is written only for persisted computed columns, and only when the nullability
          // flag is false.
          if ((bool) dr[af.S.A.bme(1616420987)])
          {
            stringBuilder.Append(" PERSISTED");
            if (!(bool) dr[af.S.A.bme(1616420959)])
              stringBuilder.Append(" NOT NULL");
          }
          string collation = Convert.ToString(dr[af.S.A.bme(1616420925)]);
          if (!string.IsNullOrEmpty(collation))
            stringBuilder.AppendFormat(af.S.A.bme(1616420880), (object) collation);
        }
      }
      else
      {
        byte typeId = (byte) dr[af.S.A.bme(1616420869)];
        // Type ids 24 and 25 are written as a bare or schema-qualified type name with no size, so
        // schema s and type t give [s].[t]; every other id goes through GetColumnType.
        switch (typeId)
        {
          case 24:
          case 25:
            string typeSchema = Convert.ToString(dr[af.S.A.bme(1616421111)]);
            string typeName = (string) dr[af.S.A.bme(1616421093)];
            if (!string.IsNullOrEmpty(typeSchema))
            {
              stringBuilder.AppendFormat("{0}.{1}", (object) SsisConnection.MakeSqlBracket(typeSchema), (object) SsisConnection.MakeSqlBracket(typeName));
              break;
            }
            stringBuilder.Append(SsisConnection.MakeSqlBracket(typeName));
            break;
          default:
            stringBuilder.Append(Scripter.GetColumnType(dr));
            break;
        }
        if ((bool) dr[af.S.A.bme(1616421077)])
          stringBuilder.Append(" ROWGUIDCOL");
        if ((bool) dr[af.S.A.bme(1616421054)])
        {
          stringBuilder.Append(" IDENTITY");
          object seed = dr[af.S.A.bme(1616421020)];
          object increment = dr[af.S.A.bme(1616421235)];
          // Seed and increment are written as a pair, so seed 1 and increment 1 give
          // IDENTITY(1,1).
          if (seed != null && increment != null)
            stringBuilder.AppendFormat("({0},{1})", seed, increment);
          object replicated = dr[af.S.A.bme(1616421221)];
          if (replicated != null && !(bool) replicated)
            stringBuilder.Append(" NOT FOR REPLICATION");
        }
        string collation = Convert.ToString(dr[af.S.A.bme(1616420925)]);
        if (!string.IsNullOrEmpty(collation))
          stringBuilder.AppendFormat(af.S.A.bme(1616420880), (object) collation);
        // Nullability is always written out, as NULL or NOT NULL.
        if ((bool) dr[af.S.A.bme(1616420959)])
          stringBuilder.Append(" NULL");
        else
          stringBuilder.Append(" NOT NULL");
        object defaultDefinition = dr[af.S.A.bme(1616421174)];
        // Only DBNull means no default; otherwise the stored text is appended as it is, so a
        // stored (0) gives DEFAULT (0).
        if (defaultDefinition != DBNull.Value)
          stringBuilder.AppendFormat(" DEFAULT {0}", defaultDefinition);
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Builds a CREATE INDEX statement from a GetSqlSelectIndexes row; tableName and indexName are
    /// inserted as given, without brackets. Type 3 adds UNIQUE, a row flag adds CLUSTERED, and
    /// types 1, 2, 5 and 6 add SPATIAL, XML or COLUMNSTORE. The type also decides whether a column
    /// list and the option list are written.
    /// </summary>
    public static string GetIndex(
      SsisConnection connection,
      string tableName,
      string indexName,
      DataRow dataRow,
      string fileGroup)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("CREATE");
      byte indexType = (byte) dataRow[af.S.A.bme(1616399808)];
      bool isPKOrUK = indexType == (byte) 3;
      if (isPKOrUK)
        stringBuilder.Append(" UNIQUE");
      if ((bool) dataRow[af.S.A.bme(1616421360)])
        stringBuilder.Append(" CLUSTERED");
      switch (indexType)
      {
        case 1:
          stringBuilder.Append(" SPATIAL");
          break;
        case 2:
          stringBuilder.Append(" XML");
          break;
        case 5:
          stringBuilder.Append(" COLUMNSTORE");
          break;
        case 6:
          stringBuilder.Append(" COLUMNSTORE");
          break;
      }
      string columns = string.Empty;
      // Type 5 gets no column list. For other types, the key and included columns are queried
      // using the schema, table and index id values from the same row.
      if ((int) indexType != 5)
      {
        DataRowCollection dataRowCollection = connection.ExecuteQueryMulti("SELECT C.name AS column_name, C.system_type_id AS column_type, IC.is_descending_key FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.index_columns AS IC ON T.object_id = IC.object_id AND I.index_id = IC.index_id INNER JOIN sys.columns AS C ON T.object_id = C.object_id AND C.column_id = IC.column_id WHERE (IC.key_ordinal <> 0 OR IC.is_included_column = 1) AND S.name = @p1 AND T.name = @p2 AND I.index_id = @p3", new object[3]
        {
          dataRow[af.S.A.bme(1616421675)],
          dataRow[af.S.A.bme(1616421657)],
          dataRow[af.S.A.bme(1616421640)]
        }, true);
        int count = dataRowCollection.Count;
        for (int index = 0; index < count; ++index)
        {
          DataRow columnRow = dataRowCollection[index];
          if (columns.Length > 0)
            columns += af.S.A.bme(1616468658);
          columns += SsisConnection.MakeSqlBracket((string) columnRow[af.S.A.bme(1616479756)]);
          // Type 6 lists columns without ASC or DESC; other types take the direction from each
          // column's descending flag.
          if ((int) indexType != 6)
          {
            bool descending = (bool) columnRow[af.S.A.bme(1616421881)];
            columns += descending ? " DESC" : " ASC";
          }
        }
      }
      stringBuilder.AppendFormat(" INDEX {0} ON {1}", (object) indexName, (object) tableName);
      // An empty list, as for type 5 or when no columns match, leaves out the parentheses.
      if (!string.IsNullOrEmpty(columns))
        stringBuilder.AppendFormat("({0})", (object) columns);
      stringBuilder.Append(");");
      // The option list is written only for types other than 5 and 6, and ALLOW_ROW_LOCKS is left
      // out for type 3.
      if ((int) indexType != 5 && (int) indexType != 6)
      {
        stringBuilder.Append(af.S.A.bme(1616468658));
        bool padIndex = (bool) dataRow[af.S.A.bme(1616600160)];
        stringBuilder.AppendFormat("PAD_INDEX = {0}", (object) (padIndex ? "ON" : "OFF"));
        bool ignoreDupKey = (bool) dataRow[af.S.A.bme(1616600125)];
        stringBuilder.AppendFormat(", IGNORE_DUP_KEY = {0}", (object) (ignoreDupKey ? "ON" : "OFF"));
        if (!isPKOrUK)
        {
          bool allowRowLocks = (bool) dataRow[af.S.A.bme(1616600309)];
          stringBuilder.AppendFormat(", ALLOW_ROW_LOCKS = {0}", (object) (allowRowLocks ? "ON" : "OFF"));
        }
        bool allowPageLocks = (bool) dataRow[af.S.A.bme(1616600267)];
        stringBuilder.AppendFormat(", ALLOW_PAGE_LOCKS = {0}", (object) (allowPageLocks ? "ON" : "OFF"));
        bool noRecompute = (bool) dataRow[af.S.A.bme(1616600223)];
        stringBuilder.AppendFormat(", STATISTICS_NORECOMPUTE = {0}", (object) (noRecompute ? "ON" : "OFF"));
        byte fillFactor = (byte) dataRow[af.S.A.bme(1616600401)];
        // A fill factor of 0 is left out; 80 gives FILLFACTOR = 80.
        if ((int) fillFactor > 0)
          stringBuilder.AppendFormat(", FILLFACTOR = {0}", (object) fillFactor);
        if (!string.IsNullOrEmpty(fileGroup))
          stringBuilder.AppendFormat(", DROP_EXISTING = OFF) ON {0}", (object) fileGroup);
        stringBuilder.AppendFormat(", DROP_EXISTING = OFF)", new object[0]);
      }
      stringBuilder.Append(";");
      // The row's name is formatted into the text that ends the statement.
      string originalName = (string) dataRow[af.S.A.bme(1616600556)];
      stringBuilder.AppendFormat(af.S.A.bme(1616600540), (object) originalName);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Starts from the bracketed type name and adds a suffix by type id. 106 and 108 get
    /// (precision,scale), such as (18,2), and 42 gets (scale), such as (7). 165, 167, 173, 175, 231
    /// and 239 get a length, and all other ids keep the bare name.
    /// </summary>
    private static string GetColumnType(DataRow dr)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(SsisConnection.MakeSqlBracket(dr[af.S.A.bme(1616421093)]));
      byte typeId = (byte) dr[af.S.A.bme(1616420869)];
      switch (typeId)
      {
        case 106:
        case 108:
          byte precision = (byte) dr[af.S.A.bme(1616485253)];
          byte scale = (byte) dr[af.S.A.bme(1616503750)];
          stringBuilder.AppendFormat("({0},{1})", (object) precision, (object) scale);
          break;
        case 42:
          byte fractionScale = (byte) dr[af.S.A.bme(1616503750)];
          stringBuilder.AppendFormat("({0})", (object) fractionScale);
          break;
        case 165:
        case 167:
        case 173:
        case 175:
        case 231:
        case 239:
          int length = Convert.ToInt32(dr[af.S.A.bme(1616600525)]);
          // A length of 0 adds nothing, and a negative length for 231, 167 or 165 becomes (max).
          if (length != 0)
          {
            if (((int) typeId == 231 || (int) typeId == 167 || (int) typeId == 165) && length < 0)
            {
              stringBuilder.Append("(max)");
              break;
            }
            // For 231 and 239 the stored length is halved, so 100 gives (50); the other ids print
            // it unchanged.
            if ((int) typeId == 231 || (int) typeId == 239)
              length /= 2;
            stringBuilder.AppendFormat("({0})", (object) length);
          }
          break;
        // For 241, a suffix is added only when a collection name is present. It writes CONTENT for
        // kind 0 and DOCUMENT for kind 1, throws ApplicationException for any other kind, and then
        // adds the schema and the collection name, each bracketed in its own parentheses.
        case 241:
          string collectionName = Convert.ToString(dr[af.S.A.bme(1616600459)]);
          if (!string.IsNullOrEmpty(collectionName))
          {
            stringBuilder.Append(".");
            int documentKind = Convert.ToInt32(dr[af.S.A.bme(1616600673)]);
            switch (documentKind)
            {
              case 0:
                stringBuilder.Append("CONTENT");
                break;
              case 1:
                stringBuilder.Append("DOCUMENT");
                break;
              default:
                throw new ApplicationException("Expecting XmlSchemaSortKeyType value.");
            }
            string collectionSchema = Convert.ToString(dr[af.S.A.bme(1616600604)]);
            if (!string.IsNullOrEmpty(collectionSchema))
              stringBuilder.AppendFormat("({0})", (object) SsisConnection.MakeSqlBracket(collectionSchema));
            stringBuilder.AppendFormat("({0})", (object) SsisConnection.MakeSqlBracket(collectionName));
          }
          break;
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Query texts kept as constants. SelectIndexes_4P still holds a {0} placeholder, so it must be
    /// formatted with 0 or 1, as GetSqlSelectIndexes does, before it is valid SQL.
    /// </summary>
    private sealed class Sql
    {
      public const string SelectColumns_2P = "SELECT C.name AS column_name, C.system_type_id AS type_id, TY.type_schema, TY.type_name, C.max_length, C.precision, C.scale, C.collation_name, C.is_nullable, C.is_rowguidcol, C.is_identity, C.is_computed, C.is_replicated, CC.definition AS computed_def, CC.is_persisted, IC.seed_value, IC.increment_value, DC.definition AS default_def, C.is_xml_document, XSC.xml_collection_schema, XSC.xml_collection_name FROM sys.columns AS C INNER JOIN (SELECT TTY.user_type_id, TS.name AS type_schema, TTY.name AS type_name FROM sys.types AS TTY INNER JOIN sys.schemas AS TS ON TTY.schema_id = TS.schema_id ) AS TY ON TY.user_type_id = CASE C.system_type_id WHEN 240 THEN C.user_type_id ELSE C.system_type_id END INNER JOIN  sys.tables AS T ON C.object_id = T.object_id INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id LEFT JOIN sys.computed_columns AS CC ON C.object_id = CC.object_id AND C.column_id = CC.column_id LEFT JOIN sys.identity_columns AS IC ON C.object_id = IC.object_id AND C.column_id = IC.column_id LEFT JOIN sys.default_constraints AS DC ON C.default_object_id = DC.object_id LEFT JOIN (SELECT XXSC.xml_collection_id , XS.name AS xml_collection_schema, XXSC.name AS xml_collection_name FROM sys.xml_schema_collections AS XXSC INNER JOIN sys.schemas AS XS ON XXSC.schema_id = XS.schema_id ) AS XSC ON C.xml_collection_id = XSC.xml_collection_id WHERE S.name = @p1 AND T.name = @p2 ORDER BY C.column_id";
      public const string SelectIndexes_4P = "SELECT S.name AS schema_name, T.name AS table_name, I.Name AS index_name, I.index_id, I.type AS index_type, I.is_unique, I.ignore_dup_key, I.fill_factor, I.is_padded, I.allow_row_locks, I.allow_page_locks, ST.no_recompute, FG.name AS filegroup FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.stats AS ST ON T.object_id = ST.object_id AND I.index_id = ST.stats_id INNER JOIN sys.destination_data_spaces AS DDS ON I.data_space_id = DDS.partition_scheme_id INNER JOIN sys.filegroups AS FG ON DDS.data_space_id = FG.data_space_id WHERE I.is_primary_key <> {0} AND S.name = @p1 AND T.name = @p2 AND DDS.destination_id = @p3";
      /// <summary>
      /// Same text as the query GetIndex runs inline for key and included columns.
      /// </summary>
      public const string SelectIndexColumns_3P = "SELECT C.name AS column_name, C.system_type_id AS column_type, IC.is_descending_key FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.index_columns AS IC ON T.object_id = IC.object_id AND I.index_id = IC.index_id INNER JOIN sys.columns AS C ON T.object_id = C.object_id AND C.column_id = IC.column_id WHERE (IC.key_ordinal <> 0 OR IC.is_included_column = 1) AND S.name = @p1 AND T.name = @p2 AND I.index_id = @p3";
    }
  }
}
