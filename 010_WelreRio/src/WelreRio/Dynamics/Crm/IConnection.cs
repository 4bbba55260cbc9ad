/*
 * Declares a COM-exposed connection contract: callers set the server, organization, timeout,
 * caller and proxy properties, call Connect, and then list organizations and entities. They can
 * then run Fetch on an XML query string, read attribute descriptions, or get an IEntity to work
 * with records, and call Close at the end. GetService takes an int selector and returns an untyped
 * object.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
    [ComVisible(true), Guid("E6517EE9-DEC5-4e17-BE08-CC337CEB1B6C")]
    public interface IConnection
    {
        void Connect();
        void Close();
        bool IsConnected();
        object GetService(int service);
        string[] GetOrganizations();
        string[] GetEntityList(int privilege);
        string Fetch(string fetchXML);
        IAttribute[] GetAttributes(string fetchXML);
        IEntity GetEntity(string name);
        new int DeploymentType { get; set; }
        new string ServerHost { get; set; }
        new string ServerUser { get; set; }
        new string ServerPassword { get; set; }
        new string OrganizationName { get; set; }
        new int ServerTimeout { get; set; }
        new bool RetainSameConnection { get; set; }
        new bool Compression { get; set; }
        new bool ConnectionSharing { get; set; }
        /// <summary>
        /// Removing LiveUrl would shift the COM member layout for existing clients. EditorBrowsable
        /// Never only hides it from code completion, and it still works when called.
        /// </summary>
        [Obsolete("Deprecated. Use ServerHost instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string LiveUrl { get; set; }
        string CallerId { get; set; }
        new string ProxyHost { get; set; }
        new int ProxyPort { get; set; }
        new string ProxyUser { get; set; }
        new string ProxyPassword { get; set; }
        string ProxyBypassList { get; set; }
        bool ProxyBypassLocal { get; set; }
    }
}
