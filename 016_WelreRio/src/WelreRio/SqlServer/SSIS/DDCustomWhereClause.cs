/*
 * Checks a user-written where clause and turns it into executable SQL text. The clause names
 * columns as quoted alias.field pairs. Every instance method scans the stored clause with the same
 * regex. References under the src alias point at input columns and are resolved through the exec
 * mappings, whose keys are external columns and whose values are input columns; any other alias
 * names a destination column. GetErrors validates a clause, GetBulkStatement rewrites it against
 * staging column names, and GetStatement turns source references into query parameters. The static
 * GetMatchClause builds a default clause in the same dest/src form.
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
        /// Both prefixes are compared with an alias that has already been lowercased, so SRC, Src
        /// and src all count as the source prefix.
        /// </summary>
        internal static class Consts
        {
            public const string SourceTablePrefix = "src";
            public const string DestinationTablePrefix = "dest";
            /// <summary>
            /// The two lazy groups capture the alias and the field between quotes, so "src"."a" =
            /// "dest"."b" yields two separate matches rather than one spanning both. Callers
            /// replace every double quote with their own quoting character; with a backtick the
            /// pattern becomes `(.*?)`\.`(.*?)`.
            /// </summary>
            public const string FieldRegex = "\"(.*?)\"\\.\"(.*?)\"";
        }

        /// <summary>
        /// The raw custom clause, set once in the constructor and only read afterwards by the
        /// instance methods.
        /// </summary>
        private string fqp;

        public DDCustomWhereClause(string customClause)
        {
            fqp = customClause;
        }

        /// <summary>
        /// Returns one message per problem found, or an empty list when the clause is consistent.
        /// Source fields are gathered in srcKey. Destination fields that exist in externalColumns
        /// (compared case-insensitively) go to destKey. All other aliases are reported together in
        /// one message. The merge checks run only when insertMappingsExec is non-null, and
        /// updateMappingsExec is then dereferenced as well, so it must also be non-null.
        /// </summary>
        public List<string> GetErrors(List<string> externalColumns,
            List<string> inputColumns, string quotingChar,
            Dictionary<string, string> insertMappingsExec, Dictionary<string, string> updateMappingsExec)
        {
            List<string> errors = new List<string>();
            // columns lowercase
            List<string> externalColumnsLC = externalColumns.Select(p => p.ToLower()).ToList();
            // custom clause matches
            MatchCollection mc = new Regex(Consts.FieldRegex.Replace("\"", quotingChar))
                .Matches(fqp);
            // unknown aliases
            List<string> aliases = new List<string>();
            List<string> destKey = new List<string>();
            List<string> srcKey = new List<string>();
            try
            {
                // Any exception while walking the matches becomes a single format error;
                // references collected before it still feed the checks below.
                foreach (Match m in mc)
                {
                    string alias = m.Groups[1].Value.ToLower();
                    string field = m.Groups[2].Value;
                    if (alias == Consts.SourceTablePrefix)
                    {
                        srcKey.Add(field);
                    }
                    else
                    if (alias == Consts.DestinationTablePrefix)
                    {
                        // A destination field missing from externalColumns produces an error and
                        // is kept out of destKey, so the merge checks never see it.
                        if (externalColumnsLC.IndexOf(field.ToLower()) < 0)
                            errors.Add(string.Format(Res.DatabaseDestination.DoesntExistCustomDestinationColumn_1P, field));
                        else
                            destKey.Add(field);
                    }
                    else
                    {
                        aliases.Add(alias);
                    }
                }
            }
            catch (Exception)
            {
                errors.Add(Res.DatabaseDestination.WrongFormatCustomClause);
            }
            if (aliases.Count > 0)
            {
                errors.Add(
                    string.Format(Res.DatabaseDestination.WrongCustomClauseAliases_1P,
                        string.Join(", ", aliases)));
            }
            // used not mapped input columns
            List<string> notUsedInputColumns = diffIgnoreCase(inputColumns, srcKey, false);
            // These are source fields used in the clause but absent from inputColumns; e.g.
            // inputColumns [Id] and a clause with "src"."Code" give [Code].
            if (notUsedInputColumns.Count > 0)
            {
                errors.Add(
                    string.Format(Res.DatabaseDestination.NotMappedColumns_1P,
                        string.Join(", ", notUsedInputColumns)));
            }
            // mapped not used input columns
            List<string> missingInputColumns = diffIgnoreCase(srcKey, inputColumns, false);
            // This is the reverse direction: input columns that the clause never references under
            // src, each reported once.
            if (missingInputColumns.Count > 0)
            {
                errors.Add(string.Format(Res.DatabaseDestination.MappedNotUsedColumns_1P,
                    string.Join(", ", missingInputColumns)));
            }
            // validation for merge statement
            if (insertMappingsExec != null)
            {
                // all mapped columns should be used in merge statement
                List<string> notMappedInsertCols = diffIgnoreCase(insertMappingsExec.Keys.ToList(), destKey, false);
                // Lists destination fields in the clause that are not keys of insertMappingsExec.
                if (notMappedInsertCols.Count > 0)
                    errors.Add(
                        string.Format(Res.DatabaseDestination.NotMappedInsertColsInMergeCustom_1P,
                            string.Join(", ", notMappedInsertCols)));
                // the update col cannot be part of the where statement, because it is updated already
                List<string> mappedUpdateCols = diffIgnoreCase(updateMappingsExec.Keys.ToList(), destKey, true);
                // Passing opposite = true keeps only the destination fields that are also keys of
                // updateMappingsExec.
                if (mappedUpdateCols.Count > 0)
                    errors.Add(
                        string.Format(Res.DatabaseDestination.MappedUpdateColsInMergeCustom_1P,
                            string.Join(", ", mappedUpdateCols)));
            }

            return errors;
        }

        /// <summary>
        /// Rewrites the clause against staging names, and the result is the trimmed clause wrapped
        /// in double quotes. Each src reference is resolved in three steps: from input column to
        /// exec external column, then to the whereMappingsStaging key whose value is that external
        /// column. Any other alias takes the spelling from externalColumns, and is mapped through
        /// the same reversed staging map only when insertStmtUpdPK is set.
        /// </summary>
        public string GetBulkStatement(List<string> externalColumns,
            Dictionary<string, string> whereMappingsExec, Dictionary<string, string> whereMappingsStaging, 
            bool replaceStartingAt, string quotingChar, bool insertStmtUpdPK)
        {
            // columns lowercase
            List<string> externalColumnsLC = externalColumns.Select(p => p.ToLower()).ToList();
            // mapped execution columns
            List<string> execExtCols = new List<string>();
            List<string> execInpColsLC = new List<string>();
            // mapped staging columns revers dictionary
            Dictionary<string, string> whereMapStgRev = whereMappingsStaging.ToDictionary(a => a.Value, a => a.Key);
            // execExtCols and execInpColsLC are filled in the same order, so one index links an
            // input column to its external column.
            foreach (KeyValuePair<string, string> pair in whereMappingsExec)
            {
                execExtCols.Add(pair.Key);
                execInpColsLC.Add(pair.Value.ToLower());
            }
            // regex to match what we have to replace
            string regex = Consts.FieldRegex.Replace("\"", quotingChar);
            // replace in custom clause
            string whereReplaced = Regex.Replace(fqp, regex,
                delegate (Match m)
                {
                    string alias = m.Groups[1].Value.ToLower();
                    string field = m.Groups[2].Value.ToLower();
                    // Example: with whereMappingsExec {CustId: CustomerId} and staging
                    // {stg_CustId: CustId}, "SRC"."customerid" finds pos 0, then CustId, then
                    // stg_CustId, and is emitted as src."stg_CustId". A src field that is not a
                    // mapped input column gives pos -1, and the list indexer then throws.
                    if (alias == Consts.SourceTablePrefix)
                    {
                        // retrieve mapped external column 
                        int pos = execInpColsLC.IndexOf(field);
                        // we need to use the destination table external column
                        field = whereMapStgRev[execExtCols[pos]];
                        // row source behavior
                        if (replaceStartingAt)
                        {
                            field = DatabaseCommands.ReplaceNotAllowedAt(field);
                        }
                    }
                    else
                    {
                        // select the name as specified
                        field = externalColumns[externalColumnsLC.IndexOf(field)];
                        // stsaFieldToSelect contains mapped where columns
                        if (insertStmtUpdPK)
                            field = whereMapStgRev[field];
                    }
                    // The alias is written back lowercased, and quotingChar is placed on both
                    // sides of the field.
                    return string.Format("{0}.{1}{2}{1}", alias, quotingChar, field);
                });
            // append where executable part
            return "\"" + whereReplaced.Trim() + "\"";
        }


        /// <summary>
        /// Source references become parameters: parameterChar plus the input column name when
        /// namedParameter is set, otherwise a bare parameterChar for positional binding. Every
        /// occurrence is appended to both out lists in clause order, duplicates included, so a list
        /// position matches its placeholder. Other references are written with the alias argument,
        /// not the alias in the clause. The out lists are assigned only after Regex.Replace has run
        /// the evaluator over all matches.
        /// </summary>
        public string GetStatement(List<string> externalColumns, Dictionary<string, string> whereMappingsExec,
            string quotingChar, string parameterChar, bool namedParameter, string alias,
            out List<string> parExternalColumns, out List<string> parInputColumns)
        {
            // local parameters storrage
            List<string> localParExternalColumns = new List<string>();
            List<string> localParInputColumns = new List<string>();
            // columns lowercase
            List<string> externalColumnsLC = externalColumns.Select(p => p.ToLower()).ToList();
            // mapped execution columns
            List<string> execExtCols = new List<string>();
            List<string> execInpCols = new List<string>();
            List<string> execInpColsLC = new List<string>();
            foreach (KeyValuePair<string, string> pair in whereMappingsExec)
            {
                execExtCols.Add(pair.Key);
                execInpCols.Add(pair.Value);
                execInpColsLC.Add(pair.Value.ToLower());
            }
            // regex to mathc what we have to replace
            string regex = Consts.FieldRegex;
            // When quotingChar is empty or whitespace, the pattern keeps double quotes, but
            // destination fields are still written with quotingChar as given, which leaves them
            // unquoted.
            if (!string.IsNullOrWhiteSpace(quotingChar))
                regex = Consts.FieldRegex.Replace("\"", quotingChar);
            // replace in custom clause
            string whereReplaced = Regex.Replace(fqp, regex,
                delegate (Match m)
                {
                    string calias = m.Groups[1].Value.ToLower();
                    string cfield = m.Groups[2].Value.ToLower();
                    if (calias == Consts.SourceTablePrefix)
                    {
                        // retrieve mapped input column 
                        string parInpCol = execInpCols[execInpColsLC.IndexOf(cfield)];
                        // we have to track the input columns that are used
                        localParInputColumns.Add(parInpCol);
                        // retrieve mapped external column 
                        int pos = execInpColsLC.IndexOf(cfield);
                        cfield = execExtCols[pos];
                        localParExternalColumns.Add(cfield);
                        if (namedParameter)
                            return string.Format("{0}{1}", parameterChar, parInpCol);
                        else
                            return parameterChar;
                    }
                    else
                    {
                        // select the name as specified
                        cfield = externalColumns[externalColumnsLC.IndexOf(cfield)];
                        return string.Format("{0}.{1}{2}{1}", alias, quotingChar, cfield);
                    }
                });
            // parameters used = input columns used in source
            parExternalColumns = localParExternalColumns;
            parInputColumns = localParInputColumns;
            // append where executable part
            return "\"" + whereReplaced.Trim() + "\"";
        }


        /// <summary>
        /// Joins one comparison per whereMappingsUI entry with " and ", taking the key as the
        /// destination column and the value as the source column. It uses like when
        /// DbUtils.ShouldUseLike says so for the column types read over the connection. Example:
        /// {Id: SrcId, Name: Nm} gives dest."Id" = src."SrcId" and dest."Name" = src."Nm", in the
        /// same alias form the instance methods parse.
        /// </summary>
        public static string GetMatchClause(
            DatabaseDestination destination,
            DbConnection connection,
            Dictionary<string, string> whereMappingsUI)
        {
            StringBuilder s = new StringBuilder();
            Dictionary<string, string> colTypes = DatabaseCommands.GetColumnTypes(destination, connection);
            foreach (KeyValuePair<string, string> pair in whereMappingsUI)
            {
                string field = pair.Key;

                if (s.Length > 0)
                    s.Append(" and ");

                // All three branches append the same text, so the detected database does not
                // change the clause at this step.
                if (destination.DatabaseRecognize.AdoNet.IsSqlServer ||
                    destination.DatabaseRecognize.OleDb.IsSqlServer ||
                    destination.DatabaseRecognize.Odbc.IsSqlServer)
                    s.AppendFormat(DbUtils.ShouldUseLike(field, colTypes) ?
                        "{0}.\"{1}\" like {2}.\"{3}\"" : "{0}.\"{1}\" = {2}.\"{3}\"",
                        Consts.DestinationTablePrefix, field, Consts.SourceTablePrefix, pair.Value);
                else if (destination.DatabaseRecognize.AdoNet.IsSybase ||
                    destination.DatabaseRecognize.OleDb.IsSybase ||
                    destination.DatabaseRecognize.Odbc.IsSybase)
                    s.AppendFormat(DbUtils.ShouldUseLike(field, colTypes) ?
                        "{0}.\"{1}\" like {2}.\"{3}\"" : "{0}.\"{1}\" = {2}.\"{3}\"",
                        Consts.DestinationTablePrefix, field, Consts.SourceTablePrefix, pair.Value);
                else
                    s.AppendFormat(DbUtils.ShouldUseLike(field, colTypes) ?
                        "{0}.\"{1}\" like {2}.\"{3}\"" : "{0}.\"{1}\" = {2}.\"{3}\"",
                        Consts.DestinationTablePrefix, field, Consts.SourceTablePrefix, pair.Value);
            }
            // For MySQL over ADO.NET or ODBC, every double quote is replaced by a backtick,
            // including any quote inside a column name.
            string match = s.ToString();
            // replace identifier quotes for MySql
            if (destination.DatabaseRecognize.AdoNet.IsMySql || destination.DatabaseRecognize.Odbc.IsMySql)
                match = match.Replace("\"", "`");

            return match;
        }

        /// <summary>
        /// Returns the items of b, in their original spelling, whose lowercase form is missing from
        /// a (or present in a when opposite is true). Each lowercase form is kept only once.
        /// Example: a [Id, Name], b [id, CODE, code], opposite false gives [CODE].
        /// </summary>
        private static List<string> diffIgnoreCase(List<string> a, List<string> b, bool opposite)
        {
            List<string> aNoCase = a.Select(x => x.ToLower()).ToList();
            List<string> bNoCase = b.Select(x => x.ToLower()).ToList();
            List<string> newAList = new List<string>();
            List<string> usedItems = new List<string>();
            for (int i = 0; i < bNoCase.Count; i++)
            {
                string item = bNoCase[i];
                if ((opposite ? aNoCase.Contains(item) : !aNoCase.Contains(item)) && !usedItems.Contains(item))
                {
                    usedItems.Add(item);
                    newAList.Add(b[i]);
                }
            }
            return newAList;
        }
    }
}
