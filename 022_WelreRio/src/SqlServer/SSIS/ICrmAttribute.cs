namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <para>[ATTENTION] The usage of this Dynamics CRM Attribute is deprecated.</para>
    /// <para>It exists only for backward compatibility reasons.</para>
    /// <para>Do not use it. It will be completely removed in the upcoming major versions.</para>
    /// <para>Use <see cref="WelreRio.Dynamics.Crm.IAttribute"/> interface instead.</para>
    /// </summary>
    [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IAttribute interface instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GuidAttribute("CC7D96FF-62B2-4B10-B253-AB00F1386862")]
    [ComVisibleAttribute(true)]
    public interface ICrmAttribute
    {
        /// <summary>
        /// Gets the attribute fetch name.
        /// </summary>
        string FetchName { get; }

        /// <summary>
        /// Gets the attribute name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Detects if the attribute can be read.
        /// </summary>
        bool CanRead { get; }

        /// <summary>
        /// Detects if the attribute can be created.
        /// </summary>
        bool CanCreate { get; }

        /// <summary>
        /// Detects if the attribute can be updated.
        /// </summary>
        bool CanUpdate { get; }

        /// <summary>
        /// Gets the attribute primary key indicator
        /// </summary>
        bool IsPrimaryKey { get; }

        /// <summary>
        /// Gets the attribute type.
        /// </summary>
        int AttributeType { get; }

        /// <summary>
        /// Gets the attribute reference.
        /// </summary>
        string Reference { get; }

        /// <summary>
        /// Gets a reference to the underlying .NET <see cref="CrmAttribute"/> class.
        /// </summary>
        object CrmAttribute { get; }

        /// <summary>
        /// Gets the attribute CRM type.
        /// </summary>
        int CrmType { get; }

        /// <summary>
        /// Gets the attribute length.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Gets the attribute precision.
        /// </summary>
        int Precision { get; }

        /// <summary>
        /// Gets the attribute scale.
        /// </summary>
        int Scale { get; }
    }
}
