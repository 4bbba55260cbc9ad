/*
 * Parses a small SQL-like text into objects describing a query. ReadDataSet marks the query as a
 * select and passes the text to ParseSelect, which fills a SelectClause with the table name, the
 * chosen columns and, through ParseWhereClause, a list of WhereClause conditions. CreateVariables
 * separately turns comma-separated column definitions into SasVariable objects. All parsing is
 * done with regular expressions, and results are kept in the QueryType and SelectClause
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreRio.Sas
{
    enum QueryType
    {
        Select,
        CreateNewTable,
        Insert
    }
}

namespace WelreRio.Sas.SqlQuery
{
    class Query
    {
        private QueryType _queryType;

        public QueryType QueryType
        {
            get { return _queryType; }
            set { _queryType = value; }
        }

        private SelectClause _selectClause;

        public SelectClause SelectClause
        {
            get { return _selectClause; }
            set { _selectClause = value; }
        }

        /// <summary>
        /// Group 2 holds the column list (word characters, '*', whitespace and commas) and group 3
        /// the single table name after "from"; case is ignored.
        /// </summary>
        Regex rxSelect = new Regex(@"(^|\s*)select\s+([\w\*\s\,,]+)\s+from\s+([\w]+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
	
        public Query()
	    {
	    }

        public void ReadDataSet(string query, SasConnection conn)
        {
            this.QueryType = WelreRio.Sas.QueryType.Select;
            this.SelectClause = ParseSelect(query);
        }

        private SelectClause ParseSelect(string query)
        {
            SelectClause sc = new SelectClause();

            // For "select a, b from t", group 3 is "t" and group 2 is "a, b"; Split then gives "a"
            // and " b", each element keeping its own spaces. Text that doesn't match leaves both
            // groups empty, so TableToQuery is empty.
            GroupCollection log = rxSelect.Match(query).Groups;
            sc.TableToQuery = log[3].Value;
            string Variables = log[2].Value.Trim();
            // A bare "*" leaves VariablesToSelect null.
            if (Variables != "*")
                sc.VariablesToSelect = Variables.Split(',');

            sc.WhereClauses = ParseWhereClause(query);
            return sc;
        }

        #region Where Clause Logic

        /// <summary>
        /// Group 2 is the text after "where" up to trailing whitespace at the end of that line;
        /// with Multiline, $ stops at the first line end, so later lines are left out.
        /// </summary>
        Regex rxWhereClause = new Regex(@"(^|\s*)where\s+([\d\D]+?)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Each match is one comparison: optional leading text (AND, OR or anything else), a column
        /// and a value each written as a backquoted name or a non-space token, and an operator;
        /// &lt;&gt; is tried before &lt; so "a &lt;&gt; 1" keeps the full operator.
        /// </summary>
        Regex rxWhereComparisons = new Regex(@"(?<conditional>AND|OR|.*?)(?<column>`.+?`|\S+)\s*(?<operator><>|=|<|>)\s*(?<value>`.+?`|\S+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);

        private List<WhereClause> ParseWhereClause(string query)
        {
            var log = rxWhereClause.Match(query).Groups;

            var whereClause = new List<WhereClause>();
            if (log.Count < 3)
                return null;

            MatchCollection mcs = rxWhereComparisons.Matches(log[2].Value);

            WhereClause wc;
            string conditional;

            // create conditionals
            foreach (Match m in mcs)
            {
                wc = new WhereClause();
                // Non-empty leading text is upper-cased and parsed as a WhereConditional name;
                // Enum.Parse throws for text that names no member.
                conditional = m.Groups["conditional"].Value;
                if (!string.IsNullOrEmpty(conditional))
                    wc.Conditional = (WhereConditional)Enum.Parse(typeof(WhereConditional), conditional.ToUpper());
                else
                    wc.Conditional = WhereConditional.None;
                                        
                wc.Variable = m.Groups["column"].Value;
                wc.ComparisonOperator = m.Groups["operator"].Value;
                wc.Value = m.Groups["value"].Value;

                whereClause.Add(wc);
            }

            return whereClause;
        }  

        #endregion

        #region Insert Clause Logic

        private InsertStatement ParseInsert(string query)
        {
            this.QueryType = WelreRio.Sas.QueryType.Insert;
            return null;
        }

        #endregion

        #region Common Parsing Routines
        /// <summary>
        /// Each comma-separated entry becomes one SasVariable whose id is its zero-based position;
        /// the name is the first space-delimited token with spaces and ')' trimmed off.
        /// </summary>
        private List<SasVariable> CreateVariables(string p)
        {
            List<SasVariable> sasVariables = new List<SasVariable>();

            string[] statements = p.Split(',');
            int id = 0;
            foreach (string statement in statements)
            {
                SasVariable sv = new SasVariable(id);
                sv.Name = statement.Trim().Split(' ')[0].Trim(' ', ')');

                sv.Label = new Regex(@"\slabel\s*='([\d\D]+?)'").Match(statement).Groups[1].Value;

                sv.Length = App.Formats.ValueConverter.GetIntValue(new Regex(@"\slength\s*='([\d\D]+?)'").Match(statement).Groups[1].Value,8);

                // Captures up to the first period and any digits after it, so "informat=comma10.2"
                // yields "comma10.2".
                string informat = new Regex(@"\sinformat\s*=([\d\D]+?\.\d*)").Match(statement).Groups[1].Value;
                FormatParts fp = Utilities.DetermineFormatMakeup(informat);
                sv.InformatName = fp.FormatName;
                sv.InformatLengthInteger = fp.FormatLengthInteger;
                sv.InformatLengthDecimal = fp.FormatLengthDecimal;

                // The \s before "format" keeps this from matching inside "informat=", where
                // "format" follows 'n' rather than whitespace.
                string format = new Regex(@"\sformat\s*=([\d\D]+?\.\d*)").Match(statement).Groups[1].Value;
                FormatParts fpf = Utilities.DetermineFormatMakeup(format);
                sv.FormatName = fpf.FormatName;
                sv.FormatLengthInteger = fpf.FormatLengthInteger;
                sv.FormatLengthDecimal = fpf.FormatLengthDecimal;

                // Add to the list of variables
                sasVariables.Add(sv);

                id++;
            }

            return sasVariables;
        }

        /// <summary>
        /// Columns come from the stored table through the connection string; the select list in sc
        /// is not consulted.
        /// </summary>
        private List<SasVariable> DetermineVariablesFromSelect(SelectClause sc, SasConnection conn)
        {
           return Utilities.GetSasVariables(conn.ConnectionString, sc.TableToQuery);
        }
 
        #endregion
    }

    class SelectClause
    {
        private string _tableToQuery;

        public string TableToQuery
        {
            get { return _tableToQuery; }
            set { _tableToQuery = value; }
        }
        private string[] _variablesToSelect;

        public string[] VariablesToSelect
        {
            get { return _variablesToSelect; }
            set { _variablesToSelect = value; }
        }
        private List<WhereClause> _whereClauses;

        public List<WhereClause> WhereClauses
        {
            get { return _whereClauses; }
            set { _whereClauses = value; }
        }
        public SelectClause()
        {
            this.WhereClauses = new List<WhereClause>();
        }
    }
}
