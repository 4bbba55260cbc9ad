/*
 * Kinds of column attribute that can differ: data type, length, precision, scale, code page or a
 * custom property.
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
