/*
 * Declares a COM-visible, read-only attribute description: names, read, create and update flags, a
 * key flag, type codes, size figures and a reference string.
 */
namespace WelreRio.Dynamics.Crm
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("ACD5077E-B7A2-4224-9B3F-1A914BE9C8AE")]
    public interface IAttribute
    {
        string FetchName { get; }
        string Name { get; }
        bool CanRead { get; }
        bool CanCreate { get; }
        bool CanUpdate { get; }
        bool IsPrimaryKey { get; }
        int AttributeType { get; }
        string Reference { get; }
        /// <summary>
        /// CrmAttribute is typed as object, so callers must cast it.
        /// </summary>
        object CrmAttribute { get; }
        int CrmType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }
}
