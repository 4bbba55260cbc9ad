/*
 * Deprecated, read-only COM-visible metadata for one table field, as returned by
 * IAxConnection.GetTableFields: integer id, name, integer field type, length, access rights and
 * array size. Like its connection, it is marked Obsolete and hidden from IntelliSense.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Runtime.InteropServices;
    using System;

    [ComVisible(true)]
    [Guid("3473C7FC-E1F1-40FA-BF80-87B3475D3AC5")]
    [Obsolete( "Deprecated. Use WelreRio.Dynamics.AX.ITableField interface instead." )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public interface IAxTableField
    {
        #region Properties
        Int32       Id
        {
            get;
        }
        String      Name
        {
            get;
        }
        Int32       FieldType
        {
            get;
        }
        Int32       Length
        {
            get;
        }
        Int32       Rights
        {
            get;
        }
        Int32       ArraySize
        {
            get;
        }
        #endregion
    }
}
