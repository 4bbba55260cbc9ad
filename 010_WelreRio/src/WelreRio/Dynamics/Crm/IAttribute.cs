/*
 * Exposes one attribute's description to COM callers through getters only: two names, read, create
 * and update permissions, a primary-key flag, type codes, and length, precision and scale.
 */
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
    [ComVisible(true), Guid("E1B0A313-F0F7-4439-82DE-9F26402D8611")]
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
        object CrmAttribute { get; }
        int CrmType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
    }
}
