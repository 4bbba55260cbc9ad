namespace WelreRio.Sas.SqlQuery
{
    /// <summary>
    /// Specifies the logical operator connecting two <see cref="WhereExpression"/> objects.
    /// </summary>
    public enum WhereConditional
    {
        /// <summary>
        /// Performs a logical AND operation between two WhereExpression objects.
        /// </summary>
        AND,
        /// <summary>
        /// Performs a logical OR operation between two <see cref="WhereExpression"/> objects.
        /// </summary>
        OR,
        /// <summary>
        /// Does not perform any operation.
        /// </summary>
        None
    }
}
