/*
 * Holds the parameters of a query against one table: the table name, the variables to select and a
 * list of where clauses. All three are plain get/set properties with no validation, so each may be
 * null until a caller assigns it.
 */
namespace App.Sas.Queries
{
    using System.Collections.Generic;

    internal class TableQuery
    {
        private string tableToQuery;
        private string[] variablesToSelect;
        private List<WelreRio.Sas.SqlQuery.WhereClause> whereClauses;

        public string TableToQuery
        {
            get { return this.tableToQuery; }
            set { this.tableToQuery = value; }
        }

        public string[] VariablesToSelect
        {
            get { return this.variablesToSelect; }
            set { this.variablesToSelect = value; }
        }

        public List<WelreRio.Sas.SqlQuery.WhereClause> WhereClauses
        {
            get { return this.whereClauses; }
            set { this.whereClauses = value; }
        }
    }
}
