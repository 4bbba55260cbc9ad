/*
 * Defines a deprecated COM-visible connection with user, domain, proxy, company, language, object
 * server and configuration settings. It lists tables by access type, returns field metadata and
 * looks up a table id. IAxTableField describes one field by id, name, type code, length, rights
 * and array size. Both interfaces point, in their attributes, to replacements.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Obsolete raises compile warnings for callers and EditorBrowsable Never hides the member from
    /// editor completion. The interface still works, and the GUID keeps existing COM clients bound.
    /// </summary>
    [Guid("EF804693-3A25-40EE-B9DC-BAEB2AF1D870"), ComVisible(true)]
    [Obsolete("Deprecated. Use WelreRio.Dynamics.AX.IConnection interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface IAxConnection
    {
        String ServerUser { get; set; }
        String ServerDomain { get; set; }                
        bool RetainSameConnection { get; set; }        
        String ConnectorAssembly { get; set; }
        String ProxyUser { get; set; }
        String ProxyPassword { get; set; }
        String ProxyDomain { get; set; }
        String Company { get; set; }
        String Language { get; set; }
        String ObjectServer { get; set; }
        String Configuration { get; set; }


        object Connect();
        void Close();

        bool IsConnected();

        string[] GetTables(int accessType);
        IAxTableField[] GetTableFields(string name);
        int GetTableId(string name);
    }

    [Obsolete("Deprecated. Use WelreRio.Dynamics.AX.ITableField interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("C201EC02-05B7-48F8-BB9A-FD56819A93A5"), ComVisible(true)]
    public interface IAxTableField
    {
        int Id { get; }
        string Name { get; }
        int FieldType { get; }
        int Length { get; }
        int Rights { get; }
        int ArraySize { get; }
    }
}
