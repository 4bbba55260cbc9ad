/*
 * Turns a query string into a QuerySpec with regular expressions. ReadDataSet marks the operation
 * as Select and stores ParseSelect's result. ParseSelect reads the table name and the variable
 * list from the select pattern's groups, then calls ParseWhereClauses, which splits the where part
 * into conditional, variable, operator and value entries. ParseVariableDefinitions builds
 * SasVariable objects from a comma-separated definition list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Formats;
using WelreRio.Sas;
using WelreRio.Sas.SqlQuery;

namespace App.Sas.Queries
{
    internal class SqlQueryParser
    {
        private TableOperation queryType;
        private QuerySpec selectClause;
        public TableOperation QueryType { get => queryType; set => queryType = value; }
        public QuerySpec SelectClause { get => selectClause; set => selectClause = value; }
        /// <summary>
        /// The three patterns are built once per parser, ignore case and use multiline mode, and
        /// are shared by every parse call on this instance.
        /// </summary>
        private System.Text.RegularExpressions.Regex selectPattern = new Regex(Resources2.GetString("(select([\\s\\S])*|SELECT([\\s\\S])*)from([\\s\\S])"), RegexOptions.IgnoreCase | RegexOptions.Multiline), wherePattern = new Regex(Resources2.GetString("(where([\\s\\S])*|WHERE([\\s\\S])*)([\\s\\S])"), RegexOptions.IgnoreCase | RegexOptions.Multiline), conditionPattern = new Regex(Resources2.GetString("(?<=^|and|or)[\\s\\S]*?(<>|=|<|>|ls|lt|gt|ge|is)[\\s\\S]*?(?=and|or|$)"), RegexOptions.IgnoreCase | RegexOptions.Multiline);

        public SqlQueryParser()
        {
        }

        public void ReadDataSet(string query, SasConnection connection)
        {
            QueryType = TableOperation.Select;
            // Each call replaces SelectClause, so the parser keeps only the most recently parsed
            // query.
            SelectClause = ParseSelect(query);
        }

        private QuerySpec ParseSelect(string query)
        {
            QuerySpec spec = new QuerySpec();
            GroupCollection groups = selectPattern.Match(query).Groups;
            // Group 3 gives the table and group 2 the selected variables; if the pattern does not
            // match, both group values come back empty.
            spec.TableToQuery = groups[3].Value;
            string variables = groups[2].Value.Trim();
            if (variables != Resources2.GetString(""))
                spec.VariablesToSelect = variables.Split(',');
            spec.WhereClauses = ParseWhereClauses(query);
            return spec;
        }

        private List<WhereClause> ParseWhereClauses(string query)
        {
            GroupCollection groups = wherePattern.Match(query).Groups;
            List<WhereClause> clauses = new List<WhereClause>();
            // Returns null rather than an empty list when fewer than three groups come back, so
            // callers reading WhereClauses must handle both cases.
            if (groups.Count < 3)
                return null;
            foreach (Match match in conditionPattern.Matches(groups[2].Value))
            {
                WhereClause clause = new WhereClause();
                string conditional = match.Groups[Resources2.GetString("​")].Value;
                if (!string.IsNullOrEmpty(conditional))
                    clause.Conditional = (WhereConditional)System.Enum.Parse(typeof(WhereConditional), conditional.ToUpper());
                else
                    clause.Conditional = WhereConditional.None;
                clause.Variable = match.Groups[Resources2.GetString("")].Value;
                clause.ComparisonOperator = match.Groups[Resources2.GetString("")].Value;
                clause.Value = match.Groups[Resources2.GetString("")].Value;
                clauses.Add(clause);
            }
            return clauses;
        }

        private TableQuery ParseInsert(string query)
        {
            QueryType = TableOperation.Insert;
            return null;
        }

        private List<SasVariable> ParseVariableDefinitions(string definitions)
        {
            List<SasVariable> variables = new List<SasVariable>();
            int index = 0;
            // The index starts at 0 for each definition list and goes to the SasVariable
            // constructor, so ids follow definition order.
            foreach (string definition in definitions.Split(','))
            {
                SasVariable variable = new SasVariable(index);
                // Example: " age num)" is trimmed to "age num)", and its first space-separated
                // token "age" loses any stray spaces or closing parentheses.
                variable.Name = definition.Trim().Split(' ')[0].Trim(' ', ')');
                variable.Label = new System.Text.RegularExpressions.Regex(Resources2.GetString("(?<=label=\\()[\\s\\S]*")).Match(definition).Groups[1].Value;
                variable.Length = ValueConverter.GetIntValue((object)new System.Text.RegularExpressions.Regex(Resources2.GetString("\\d")).Match(definition).Groups[1].Value, 8);
                string informat = new System.Text.RegularExpressions.Regex(Resources2.GetString("[\\s\\S]*")).Match(definition).Groups[1].Value;
                // The informat text is split into a name, an integer length and a decimal length,
                // and the same split is then applied to the format text.
                FormatParts informatParts = Utilities.DetermineFormatMakeup(informat);
                variable.InformatName = informatParts.FormatName;
                variable.InformatLengthInteger = informatParts.FormatLengthInteger;
                variable.InformatLengthDecimal = informatParts.FormatLengthDecimal;
                string format = new System.Text.RegularExpressions.Regex(Resources2.GetString("(?<=format=)[\\s\\S]*(?=\\))")).Match(definition).Groups[1].Value;
                FormatParts formatParts = Utilities.DetermineFormatMakeup(format);
                variable.FormatName = formatParts.FormatName;
                variable.FormatLengthInteger = formatParts.FormatLengthInteger;
                variable.FormatLengthDecimal = formatParts.FormatLengthDecimal;
                variables.Add(variable);
                ++index;
            }
            return variables;
        }

        private List<SasVariable> GetTableVariables(QuerySpec spec, SasConnection connection)
        {
            // Looks up the variables of the spec's table through the connection string.
            List<SasVariable> variables = Utilities.GetSasVariables(connection.ConnectionString, spec.TableToQuery);
            return variables;
        }
    }
}
