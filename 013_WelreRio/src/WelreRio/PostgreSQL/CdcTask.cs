#pragma warning disable CS1591

namespace WelreRio.PostgreSQL
{
    // The CDC task's state-table SQL on PostgreSQL (table: name, state), used by the task as its SQL Server
    // counterparts in Res.CDCTaskPlus are: {0} the table; {n} the values, formatted in quote-escaped as SQL literals.
    internal static class CdcTask
    {
        // {0} table, {1} state name
        public const string SqlGetState = "SELECT state FROM {0} WHERE name = '{1}' LIMIT 1";

        // {0} table, {1} state name
        public const string SqlStateExists = "SELECT COUNT(*) FROM {0} WHERE name = '{1}'";

        // {0} table, {1} state, {2} state name
        public const string UpdateToExistingRow = "UPDATE {0} SET state = '{1}' WHERE name = '{2}'";

        // {0} table, {1} state name, {2} state
        public const string InsertRow = "INSERT INTO {0} (name, state) VALUES ('{1}', '{2}')";
    }
}
