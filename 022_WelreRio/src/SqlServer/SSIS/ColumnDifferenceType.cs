namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Kind of difference between two column definitions.
    /// </summary>
    internal enum ColumnDifferenceType
    {
        /// <summary>
        /// Which property differs when two column definitions are compared. CustomProperty covers
        /// differences outside the standard metadata.
        /// </summary>
        DataType,
        Length,
        Precision,
        Scale,
        CodePage,
        CustomProperty
    }
}
