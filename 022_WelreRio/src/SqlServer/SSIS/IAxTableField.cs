namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <para>[ATTENTION!] This class is now deprecated.</para>
    /// <para>Microsoft has permanently shut down entire MorphX runtime model as of December 2016.</para>
    /// <para>This class will be kept on the file system until SQL Server 2016 goes out of mainstream support cycle.</para>  
    /// <para>Instead, use the <see cref="WelreRio.Dynamics.AX.ITableField"/> interface which implements entire
    /// X++ APIs by using a managed CLR class implementation.</para>
    /// </summary>
    [Obsolete("Deprecated. Use WelreRio.Dynamics.AX.ITableField interface instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GuidAttribute("69257E38-C213-484C-8635-9DB81FF5487C")]
    [ComVisibleAttribute(true)]
    public interface IAxTableField
    {
        /// <summary>
        /// Gets table field ID.
        /// </summary>
        /// <value>Table field ID.</value> 
        int Id { get; }

        /// <summary>
        /// Gets table field name.
        /// </summary>
        /// <value>Table field name.</value> 
        string Name { get; }

        /// <summary>
        /// Gets table field type.
        /// </summary>
        /// <value>Table field type.</value> 
        int FieldType { get; }

        /// <summary>
        /// Gets table field length.
        /// </summary>
        /// <value>Table field length.</value> 
        int Length { get; }

        /// <summary>
        /// Gets table edition rights. 
        /// </summary>
        /// <value>0 - Denied, 1 - ReadOnly, 2 - ReadWrite</value> 
        int Rights { get; }

        /// <summary>
        /// Gets table field array size.
        /// </summary>
        /// <value>Table field array size.</value> 
        int ArraySize { get; }
    }
}
