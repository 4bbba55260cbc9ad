namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <para>[ATTENTION] The usage of this Dynamics CRM Entity is deprecated.</para>
    /// <para>It exists only for backward compatibility reasons.</para>
    /// <para>Do not use it. It will be completely removed in the upcoming major versions.</para>
    /// <para>Use <see cref="WelreRio.Dynamics.Crm.IEntity"/> interface instead.</para>
    /// </summary>
    [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GuidAttribute("C3FC7741-C631-4A40-AA71-9BFB7CB41892")]
    [ComVisibleAttribute(true)]
    public interface ICrmEntity
    {
        /// <summary>
        /// Constructs entity attribute.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <param name="attributeType">Type of attribute.</param>
        /// <param name="refType">Referenced entity types in case of lookup attribute (separated by <b>;</b>).</param>
        /// <returns>Index of constructed property.</returns>
        [Obsolete("Deprecated. Use SetupAttribute method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        int AddProperty(string name, int attributeType, string refType);

        /// <summary>
        /// Gets list size of entity attributes.
        /// </summary>
        /// <returns>List size.</returns>
        [Obsolete("Deprecated. Use GetAttributesCount method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        int GetPropertiesCount();

        /// <summary>
        /// Sets entity attribute value by specified index.
        /// </summary>
        /// <param name="index">Index of attribute.</param>
        /// <param name="value">Value for attribute.</param>
        [Obsolete("Deprecated. Use SetAttributeValue method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetPropertyValue(int index, object value);

        /// <summary>
        /// Returns entity attribute value by specified index.
        /// </summary>
        /// <param name="index">Index of attribute.</param>
        /// <returns>Value for attribute.</returns>
        [Obsolete("Deprecated. Use GetAttributeValue method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        object GetPropertyValue(int index);

        /// <summary>
        /// Returns entity attribute value by specified name.
        /// </summary>
        /// <param name="name">Name of Attribute</param>
        [Obsolete("Deprecated. Use GetAttributeValue method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        object GetPropertyValue(string name);

        /// <summary>
        /// Exports a reference to an underlying CrmEntity.
        /// </summary>
        object ConstructDynamicEntity();


        /// <summary>
        /// Returns a copy of entity object.
        /// </summary>
        ICrmEntity Clone();

        /// <summary>
        /// Builds and attaches a new attribute to the <see cref="Source"/> property's <see cref="Payload"/>.
        /// Currently only adding attributes in the form of <code>[prefix]_[underscored_name]</code> are allowed.
        /// </summary>
        /// <param name="name">The name of the attribute to add. For example, first_name for attribute cr29b_first_name.</param>
        /// <param name="refType">If the attribute is a reference (lookup) to another entity, pass the logical entity name here.</param>
        /// <returns>Returns the index of the new attribute in the collection.</returns>
        int SetupAttribute(string name, string refType);


        /// <summary>
        /// Gets the <see cref="Source"/> property's <see cref="Payload"/> items count.
        /// </summary>
        int GetAttributesCount();

        /// <summary>
        /// Callback function invoked to update the current value of the attribute.
        /// </summary>
        /// <param name="value">Raw attribute value</param>
        void SetAttributeValue(int index, object value);

        /// <param name="value">Raw attribute value</param>
        void SetAttributeValue(string name, object value);

        /// <returns>Raw attribute value</returns>
        object GetAttributeValue(int index);

        /// <returns>Raw attribute value</returns>
        object GetAttributeValue(string name);

        /// <summary>
        /// Name of the attribute at a given index. It uses the same index as GetAttributeValue(int)
        /// and SetAttributeValue(int, object) and as the value returned by SetupAttribute.
        /// </summary>
        string GetAttributeName(int index);


        /// <summary>
        /// Logical name of the entity. It is read-only.
        /// </summary>
        string Name { get; }
    }
}
