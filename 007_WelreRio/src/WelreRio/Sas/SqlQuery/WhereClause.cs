/*
 * Holds one condition of a query: how it joins the other conditions, the variable name, the
 * comparison operator as text, and the value to compare against, kept as an untyped object.
 */
namespace WelreRio.Sas.SqlQuery
{
    public class WhereClause
    {
        private WhereConditional conditional;
        private string variable;
        private string comparisonOperator;
        private object value;

        public WhereConditional Conditional { get => conditional; set => conditional = value; }
        public string Variable { get => variable; set => variable = value; }
        public string ComparisonOperator { get => comparisonOperator; set => comparisonOperator = value; }
        public object Value { get => value; set => this.value = value; }
    }
}
