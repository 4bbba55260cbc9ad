/*
 * Checks and rewrites a custom WHERE/match clause for a database destination, in which columns are
 * written as quoted "prefix"."column" pairs. GetErrors checks the clause's references against the
 * input, external and mapping columns. GetBulkStatement and GetStatement rewrite each reference
 * through a regex callback, into staging-table columns or into parameter placeholders. The static
 * GetMatchClause instead builds a default clause from a UI mapping, choosing bracket, double-quote
 * or backtick quoting by the detected database. FilterColumns is the shared case-insensitive set
 * difference or intersection behind the checks.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    public class DDCustomWhereClause
    {
        /// <summary>
        /// Assigned only in the constructor, so one instance can be checked and then rendered
        /// several times over the same text.
        /// </summary>
        private string _customClause;

        public DDCustomWhereClause(string customClause)
        {
            _customClause = customClause;
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so an empty list means the
        /// clause passed. Source references are kept as written, destination references must exist
        /// in externalColumns ignoring case, and any other prefix is reported as a wrong alias. The
        /// collected lists then feed FilterColumns, and each non-empty result adds one message.
        /// </summary>
        public List<string> GetErrors(List<string> externalColumns, List<string> inputColumns, string quotingChar, Dictionary<string, string> insertMappingsExec, Dictionary<string, string> updateMappingsExec)
        {
            List<string> errors = new List<string>();
            List<string> externalColumnsLC = externalColumns.Select(column => column.ToLower()).ToList();
            // The double quotes in FieldRegex become quotingChar. Example with the default quote:
            // "src"."Id" = "dest"."ID" gives two matches, with groups ("src","Id") and
            // ("dest","ID").
            MatchCollection matches = new Regex(Consts.FieldRegex.Replace(Const.DoubleQuote, quotingChar)).Matches(_customClause);
            List<string> wrongAliases = new List<string>();
            List<string> sourceColumns = new List<string>();
            List<string> destinationColumns = new List<string>();

            try
            {
                foreach (Match match in matches)
                {
                    // The prefix is lowered before the comparison, so "SRC" also counts as the
                    // source alias, and wrong aliases are listed in lower case.
                    string prefix = match.Groups[1].Value.ToLower();
                    string column = match.Groups[2].Value;
                    if (prefix == Consts.SourceTablePrefix)
                    {
                        sourceColumns.Add(column);
                    }
                    else if (prefix == Consts.DestinationTablePrefix)
                    {
                        if (externalColumnsLC.IndexOf(column.ToLower()) < 0)
                            errors.Add(string.Format(Res.DatabaseDestination.DoesntExistCustomDestinationColumn_1P, column));
                        else
                            destinationColumns.Add(column);
                    }
                    else
                    {
                        wrongAliases.Add(prefix);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while walking the matches becomes one format error; the checks
                // below still run on whatever was collected before it.
                errors.Add(Res.DatabaseDestination.WrongFormatCustomClause);
            }

            if (wrongAliases.Count > 0)
                errors.Add(string.Format(Res.DatabaseDestination.WrongCustomClauseAliases_1P, string.Join(Const.ListSeparator, wrongAliases)));

            // With contained false, FilterColumns keeps entries of its second list that are
            // missing from the first: here, source columns used in the clause that are not input
            // columns. The next call reverses the arguments to find input columns the clause never
            // uses.
            List<string> notMappedColumns = FilterColumns(inputColumns, sourceColumns, false);
            if (notMappedColumns.Count > 0)
                errors.Add(string.Format(Res.DatabaseDestination.NotMappedColumns_1P, string.Join(Const.ListSeparator, notMappedColumns)));

            List<string> mappedNotUsedColumns = FilterColumns(sourceColumns, inputColumns, false);
            if (mappedNotUsedColumns.Count > 0)
                errors.Add(string.Format(Res.DatabaseDestination.MappedNotUsedColumns_1P, string.Join(Const.ListSeparator, mappedNotUsedColumns)));

            // Both mapping dictionaries are read inside this branch, so an insert mapping must
            // come with an update mapping.
            if (insertMappingsExec != null)
            {
                List<string> notMappedInsertColumns = FilterColumns(insertMappingsExec.Keys.ToList(), destinationColumns, false);
                if (notMappedInsertColumns.Count > 0)
                    errors.Add(string.Format(Res.DatabaseDestination.NotMappedInsertColsInMergeCustom_1P, string.Join(Const.ListSeparator, notMappedInsertColumns)));

                // With contained true the result is the clause's destination columns that are also
                // update targets.
                List<string> mappedUpdateColumns = FilterColumns(updateMappingsExec.Keys.ToList(), destinationColumns, true);
                if (mappedUpdateColumns.Count > 0)
                    errors.Add(string.Format(Res.DatabaseDestination.MappedUpdateColsInMergeCustom_1P, string.Join(Const.ListSeparator, mappedUpdateColumns)));
            }

            return errors;
        }

        /// <summary>
        /// A source reference is resolved by locating its input column (ignoring case) in
        /// whereMappingsExec, taking that entry's external column and looking it up in the reversed
        /// staging mapping. Example: exec {"ID":"InId"}, staging {"stg_ID":"ID"}, reference
        /// "src"."inid" goes to ID, then stg_ID, and renders as src."stg_ID". A destination
        /// reference takes its casing from externalColumns and, with insertStmtUpdPK, its staging
        /// name. An unknown name makes IndexOf return -1 and the indexer throw.
        /// </summary>
        public string GetBulkStatement(List<string> externalColumns, Dictionary<string, string> whereMappingsExec, Dictionary<string, string> whereMappingsStaging, bool replaceStartingAt, string quotingChar, bool insertStmtUpdPK)
        {
            List<string> externalColumnsLC = externalColumns.Select(column => column.ToLower()).ToList();
            List<string> execExtCols = new List<string>();
            List<string> execInpColsLC = new List<string>();
            // Staging values become keys; ToDictionary throws if two entries share a value.
            Dictionary<string, string> whereMapStgRev = whereMappingsStaging.ToDictionary(mapping => mapping.Value, mapping => mapping.Key);

            foreach (KeyValuePair<string, string> mapping in whereMappingsExec)
            {
                execExtCols.Add(mapping.Key);
                // Index i of execInpColsLC and execExtCols comes from the same mapping entry,
                // which is what the callback relies on.
                execInpColsLC.Add(mapping.Value.ToLower());
            }

            string pattern = Consts.FieldRegex.Replace(Const.DoubleQuote, quotingChar);
            string clause = Regex.Replace(_customClause, pattern, match =>
            {
                string prefix = match.Groups[1].Value.ToLower();
                string column = match.Groups[2].Value.ToLower();
                if (prefix == Consts.SourceTablePrefix)
                {
                    int index = execInpColsLC.IndexOf(column);
                    column = whereMapStgRev[execExtCols[index]];
                    if (replaceStartingAt)
                        column = DatabaseCommands.ReplaceNotAllowedAt(column);
                }
                else
                {
                    column = externalColumns[externalColumnsLC.IndexOf(column)];
                    if (insertStmtUpdPK)
                        column = whereMapStgRev[column];
                }
                return string.Format(Const.BulkWhereFieldFormat, prefix, quotingChar, column);
            });

            // Trimming first leaves exactly one space on each side of the returned clause.
            return string.Concat(Const.ClausePadding, clause.Trim(), Const.ClausePadding);
        }

        public string GetStatement(List<string> externalColumns, Dictionary<string, string> whereMappingsExec, string quotingChar, string parameterChar, bool namedParameter, string alias, out List<string> parExternalColumns, out List<string> parInputColumns)
        {
            // A lambda cannot capture out parameters, so locals collect the columns and are copied
            // out after Replace finishes.
            List<string> localParExternalColumns = new List<string>();
            List<string> localParInputColumns = new List<string>();
            List<string> externalColumnsLC = externalColumns.Select(column => column.ToLower()).ToList();
            List<string> execExtCols = new List<string>();
            List<string> execInpCols = new List<string>();
            List<string> execInpColsLC = new List<string>();

            foreach (KeyValuePair<string, string> mapping in whereMappingsExec)
            {
                execExtCols.Add(mapping.Key);
                execInpCols.Add(mapping.Value);
                execInpColsLC.Add(mapping.Value.ToLower());
            }

            string pattern = Consts.FieldRegex;
            // A blank quotingChar keeps the double-quote pattern, and the output then has no
            // quotes around column names.
            if (!string.IsNullOrWhiteSpace(quotingChar))
                pattern = Consts.FieldRegex.Replace(Const.DoubleQuote, quotingChar);

            string clause = Regex.Replace(_customClause, pattern, match =>
            {
                string prefix = match.Groups[1].Value.ToLower();
                string column = match.Groups[2].Value.ToLower();
                if (prefix == Consts.SourceTablePrefix)
                {
                    string inputColumn = execInpCols[execInpColsLC.IndexOf(column)];
                    localParInputColumns.Add(inputColumn);
                    int index = execInpColsLC.IndexOf(column);
                    column = execExtCols[index];
                    localParExternalColumns.Add(column);
                    if (namedParameter)
                        return string.Format(Const.NamedParameterFormat, parameterChar, inputColumn);
                    return parameterChar;
                }
                // Every prefix other than the source alias lands here and is replaced by alias.
                column = externalColumns[externalColumnsLC.IndexOf(column)];
                return string.Format(Const.AliasedFieldFormat, alias, quotingChar, column);
            });

            parExternalColumns = localParExternalColumns;
            parInputColumns = localParInputColumns;
            return string.Concat(Const.ClausePadding, clause.Trim(), Const.ClausePadding);
        }

        /// <summary>
        /// ANDs one comparison per mapping entry, the key being the destination column and the
        /// value the source column, using LIKE when DbUtils.ShouldUseLike picks it for that
        /// column's type. Example on SQL Server with {"Id":"InId"} and an equality column:
        /// dest.[Id] = src.[InId].
        /// </summary>
        public static string GetMatchClause(DatabaseDestination destination, DbConnection connection, Dictionary<string, string> whereMappingsUI)
        {
            StringBuilder clause = new StringBuilder();
            Dictionary<string, string> columnTypes = DatabaseCommands.GetColumnTypes(destination, connection);

            foreach (KeyValuePair<string, string> mapping in whereMappingsUI)
            {
                string column = mapping.Key;
                if (clause.Length > 0)
                    clause.Append(Const.MatchConditionSeparator);

                if (destination.DatabaseRecognize.AdoNet.IsSqlServer || destination.DatabaseRecognize.OleDb.IsSqlServer || destination.DatabaseRecognize.Odbc.IsSqlServer)
                {
                    clause.AppendFormat(DbUtils.ShouldUseLike(column, columnTypes) ? Const.SqlServerLikeMatchFormat : Const.SqlServerEqualMatchFormat,
                                        new object[] { Consts.DestinationTablePrefix, column, Consts.SourceTablePrefix, mapping.Value });
                }
                else if (destination.DatabaseRecognize.AdoNet.IsSybase || destination.DatabaseRecognize.OleDb.IsSybase || destination.DatabaseRecognize.Odbc.IsSybase)
                {
                    clause.AppendFormat(DbUtils.ShouldUseLike(column, columnTypes) ? Const.SybaseLikeMatchFormat : Const.EqualMatchFormat,
                                        new object[] { Consts.DestinationTablePrefix, column, Consts.SourceTablePrefix, mapping.Value });
                }
                else
                {
                    clause.AppendFormat(DbUtils.ShouldUseLike(column, columnTypes) ? Const.LikeMatchFormat : Const.EqualMatchFormat,
                                        new object[] { Consts.DestinationTablePrefix, column, Consts.SourceTablePrefix, mapping.Value });
                }
            }

            string result = clause.ToString();
            // MySQL takes the generic double-quote branch, then every double quote in the finished
            // text becomes a backtick.
            if (destination.DatabaseRecognize.AdoNet.IsMySql || destination.DatabaseRecognize.Odbc.IsMySql)
                result = result.Replace(Const.DoubleQuote, Const.MySqlQuoteChar);

            return result;
        }

        /// <summary>
        /// Keeps the entries of columns that are (contained true) or are not (false) in
        /// referenceColumns, ignoring case, drops repeats and returns the first occurrence's
        /// original casing. Example: reference ["A","b"], columns ["a","C","c"], false gives ["C"].
        /// </summary>
        private static List<string> FilterColumns(List<string> referenceColumns, List<string> columns, bool contained)
        {
            List<string> referenceColumnsLC = referenceColumns.Select(column => column.ToLower()).ToList();
            List<string> columnsLC = columns.Select(column => column.ToLower()).ToList();
            List<string> result = new List<string>();
            List<string> seen = new List<string>();

            for (int i = 0; i < columnsLC.Count; i++)
            {
                string column = columnsLC[i];
                if ((contained ? referenceColumnsLC.Contains(column) : !referenceColumnsLC.Contains(column)) && !seen.Contains(column))
                {
                    seen.Add(column);
                    result.Add(columns[i]);
                }
            }

            return result;
        }

        internal static class Consts
        {
            public const string SourceTablePrefix = "src";
            public const string DestinationTablePrefix = "dest";
            /// <summary>
            /// Group 1 is the prefix and group 2 the column; the lazy .*? stops each group at the
            /// next quote, so several references in one clause match separately.
            /// </summary>
            public const string FieldRegex = "\"(.*?)\"\\.\"(.*?)\"";
        }

        /// <summary>The texts the clause is built from (written from their callers: no part holds them).</summary>
        internal static class Const
        {
            public const string DoubleQuote = "\"";
            public const string MySqlQuoteChar = "`";
            public const string ListSeparator = ", ";
            public const string ClausePadding = " ";
            public const string MatchConditionSeparator = " AND ";
            // {0} table prefix or alias, {1} quoting character, {2} column
            public const string BulkWhereFieldFormat = "{0}.{1}{2}{1}";
            public const string AliasedFieldFormat = "{0}.{1}{2}{1}";
            // {0} parameter character, {1} input column
            public const string NamedParameterFormat = "{0}{1}";
            // {0} destination prefix, {1} destination column, {2} source prefix, {3} source column
            public const string EqualMatchFormat = "{0}.\"{1}\" = {2}.\"{3}\"";
            public const string LikeMatchFormat = "{0}.\"{1}\" LIKE {2}.\"{3}\"";
            public const string SybaseLikeMatchFormat = "{0}.\"{1}\" LIKE {2}.\"{3}\"";
            public const string SqlServerEqualMatchFormat = "{0}.[{1}] = {2}.[{3}]";
            public const string SqlServerLikeMatchFormat = "{0}.[{1}] LIKE {2}.[{3}]";
        }
    }
}
