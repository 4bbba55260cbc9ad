/*
 * Describes one entity attribute for a deprecated COM client: fetch name and name, read, create
 * and update rights, and key flag. It also gives type codes, reference, length, precision, scale
 * and the raw underlying attribute object. It is hidden from editors, and its replacement is named
 * in its Obsolete attribute.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("83DBBB3F-08D7-4F18-B036-0480D6F42084"), ComVisible(true)]
    [Obsolete ("Deprecated. Use WelreRio.Dynamics.Crm.IAttribute interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICrmAttribute
    {
        string FetchName { get; }
        string Name { get; }
        bool CanRead { get; }
        bool CanCreate { get; }
        bool CanUpdate { get; }
        bool IsPrimaryKey { get; }
        int AttributeType { get; }
        string Reference { get; }
        System.Object CrmAttribute { get; }
        int CrmType { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }        
    }
}
