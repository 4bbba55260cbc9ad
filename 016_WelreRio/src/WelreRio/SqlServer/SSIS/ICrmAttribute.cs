/*
 * Deprecated, read-only COM-visible metadata for one attribute of a CRM entity: fetch name and
 * name, read, create and update permissions, a primary-key flag, integer attribute and native type
 * codes, a reference, length, precision and scale.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using system = System;

    [ComVisible(true)]
    [Guid("2FB4AC7F-66EE-44EC-90BA-35168BF9052F")]
    [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IAttribute interface instead." )]
    [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
    public interface ICrmAttribute
    {
        #region Methods
        #endregion

        #region Properties
        String              FetchName
        {
            get;
        }
        String              Name
        {
            get;
        }
        Boolean             CanRead
        {
            get;
        }
        Boolean             CanCreate
        {
            get;
        }
        Boolean             CanUpdate
        {
            get;
        }
        Boolean             IsPrimaryKey
        {
            get;
        }
        Int32               AttributeType
        {
            get;
        }				
        String              Reference
        {
            get;
        }
        /// <summary>
        /// CrmAttribute exposes the wrapped attribute object untyped, so callers must cast it;
        /// CrmType is a separate integer type code from AttributeType.
        /// </summary>
        Object              CrmAttribute
        {
            get;
        }
        Int32               CrmType
        {
            get;
        }
        Int32               Length
        {
            get;
        }
        Int32               Precision
        {
            get;
        }
        Int32               Scale
        {
            get;
        }
        #endregion
    }
}
