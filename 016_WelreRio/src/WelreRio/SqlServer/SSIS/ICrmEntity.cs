/*
 * Deprecated COM-visible container for one CRM record's attribute values. Attributes are declared
 * through SetupAttribute and counted by GetAttributesCount. Values are read or written either by
 * integer index or by name, and GetAttributeName maps an index back to its name.
 * ConstructDynamicEntity returns the record as an untyped object, while Clone returns another
 * ICrmEntity. Each Property-named method is marked Obsolete and names the Attribute method that
 * replaces it.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using system = System;

    [ComVisible(true)]
    [Guid("9927FF49-F668-47A1-BEA9-A053B56E61AD")]
    [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead." )]
    [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
    public interface ICrmEntity
    {
        #region Methods
        /// <summary>
        /// AddProperty takes an integer attribute type, which SetupAttribute does not; both take a
        /// name and reference type and return an int.
        /// </summary>
        [system.Obsolete( "Deprecated. Use SetupAttribute method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        int                 AddProperty( String name, Int32 attributeType, String refType );
        [system.Obsolete( "Deprecated. Use GetAttributesCount method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        Int32               GetPropertiesCount();
        [system.Obsolete( "Deprecated. Use SetAttributeValue method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        void                SetPropertyValue( Int32 index, Object value );
        [system.Obsolete( "Deprecated. Use GetAttributeValue method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        Object              GetPropertyValue( Int32 index );
        [system.Obsolete( "Deprecated. Use GetAttributeValue method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        Object              GetPropertyValue( String name );
        Object              ConstructDynamicEntity();
        ICrmEntity          Clone();
        int                 SetupAttribute(String name, String refType);
        Int32               GetAttributesCount();
        void                SetAttributeValue(int index, Object value);
        void                SetAttributeValue(String name, Object value);
        Object              GetAttributeValue(int index);
        Object              GetAttributeValue(String name);
        String              GetAttributeName(int index);
        #endregion

        #region Properties
        String              Name
        {
            get;
        }
        #endregion
    }
}
