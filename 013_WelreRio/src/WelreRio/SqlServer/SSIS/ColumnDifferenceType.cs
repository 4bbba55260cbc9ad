/*
 * Kinds of mismatch between two column definitions, from data type to custom property.
 */
namespace WelreRio.SqlServer.SSIS
{
    enum ColumnDifferenceType
    {
        DataType,
        Length,
        Precision,
        Scale,
        CodePage,
        CustomProperty
    }
}
