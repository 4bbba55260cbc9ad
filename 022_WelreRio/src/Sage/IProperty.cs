namespace WelreRio.Sage
{
    using System.Runtime.InteropServices;

    /// <summary> 
    /// Interface for a generic access to Sage Entity property.
    /// </summary>
    [GuidAttribute("A70665EB-0DF1-463C-B472-BC49B7BE778D")]
    [ComVisibleAttribute(true)]
    public interface IProperty
    {
        /// <summary>
        /// Gets property name.
        /// </summary>
        /// <value>Property name.</value> 
        string Name { get; }

        /// <summary>
        /// Detects if the property is a key property.
        /// </summary>
        /// <value><c>true</c> if key; otherwise, <c>false</c>.</value> 
        bool IsKey { get; }

        /// <summary>
        /// Detects if the property can be written.
        /// </summary>
        /// <value><c>true</c> if read-only; otherwise, <c>false</c>.</value> 
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets property type.
        /// </summary>
        /// <value>Property type.</value> 
        int PropertyType { get; }

        /// <summary>
        /// Gets property length.
        /// </summary>
        /// <value>Property length.</value> 
        int Length { get; }

        /// <summary>
        /// Gets property precision.
        /// </summary>
        /// <value>Property precision.</value> 
        int Precision { get; }

        /// <summary>
        /// Gets property scale.
        /// </summary>
        /// <value>Property scale.</value> 
        int Scale { get; }

        /// <summary>
        /// Gets a reference to the raw Sage attribute.
        /// </summary>
        object RawProperty { get; }
    }
}
