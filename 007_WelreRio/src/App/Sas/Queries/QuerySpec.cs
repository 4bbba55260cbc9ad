/*
 * Holds the parts of a simple query, a table name, the variables to select and a list of where
 * clauses, and the constructor starts that list empty so clauses can be added at once.
 */
using System.Collections.Generic;
using WelreRio.Sas.SqlQuery;

namespace App.Sas.Queries
{
    internal class QuerySpec
    {

        private string tableToQuery;
        private string[] variablesToSelect;
        private List<WhereClause> whereClauses;

        public string TableToQuery { get => tableToQuery; set => tableToQuery = value; }
        public string[] VariablesToSelect { get => variablesToSelect; set => variablesToSelect = value; }
        public List<WhereClause> WhereClauses { get => whereClauses; set => whereClauses = value; }

        public QuerySpec()
        {
            whereClauses = new List<WhereClause>();
        }
    }
}
