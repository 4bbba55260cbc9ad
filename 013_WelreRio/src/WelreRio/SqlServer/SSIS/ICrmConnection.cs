/*
 * Defines deprecated COM-visible contracts for an entity-based service connection. ICrmConnection
 * keeps server, organization, credential, timeout, compression, sharing, caller id and proxy
 * settings. It connects and closes, lists organizations and entities by privilege, and runs fetch
 * queries given as XML text. Its old record methods work through ICrmEntity objects from
 * ConstructEntity, while GetEntity returns the newer IEntity type. ICrmEntity holds attribute
 * values addressed by index or by name.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [Guid("930C2FA9-C417-4269-A03B-FFE3E8B91B3B"), ComVisible(true)]
    [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IConnection interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICrmConnection
    {
        /// <summary>
        /// LiveUrl remains only for old callers, and new code sets ServerHost.
        /// </summary>
        [Obsolete("Deprecated. Use ServerHost instead."), EditorBrowsable(EditorBrowsableState.Never)]
        String LiveUrl { get; set; }
        int DeploymentType { get; set; }
        String ServerHost { get; set; }
        String ServerUser { get; set; }
        String ServerPassword { get; set; }
        String OrganizationName { get; set; }
        int ServerTimeout { get; set; }
        bool RetainSameConnection { get; set; }
        bool Compression { get; set; }
        bool ConnectionSharing { get; set; }
        String CallerId { get; set; }
        
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }    

        /// <summary>
        /// Unlike the other connection interfaces here, Connect returns nothing, so callers check
        /// IsConnected rather than a returned handle.
        /// </summary>
        void Connect();
        void Close();
        bool IsConnected();
        object GetService(int service);

        string[] GetOrganizations();
        string[] GetEntityList(int privilege);
        /// <summary>
        /// Fetch takes a query as XML text and returns its result as a string, so callers parse the
        /// result themselves.
        /// </summary>
        string Fetch(string fetchXML);
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        ICrmAttribute[] GetEntityAttributes(string entity);
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        ICrmAttribute[] GetFetchAttributes(string fetchXML);        

        [Obsolete("Deprecated. Use GetEntity method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        ICrmEntity ConstructEntity(string name);
        /// <summary>
        /// Create and Update take ignoreMissingId and detectDuplicate flags and return a string,
        /// while DeleteEntityRecord returns nothing.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
        string CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
        string UpdateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
        void DeleteEntityRecord(ICrmEntity entity);
        /// <summary>
        /// Upsert takes only ignoreMissingId and has no duplicate-detection flag like Create and
        /// Update.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
        string UpsertEntityRecord(ICrmEntity entity, bool ignoreMissingId);


        WelreRio.Dynamics.Crm.IEntity GetEntity(string name);                
    }

    /// <summary>
    /// A record is built in memory. Attributes are declared with SetupAttribute, set with
    /// SetAttributeValue and read with GetAttributeValue, by index or by name, and
    /// ConstructDynamicEntity returns an untyped object.
    /// </summary>
    [Guid("579FD449-6793-439A-A2E9-EB7DEC0CC611"), ComVisible(true)]
    [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead."), EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICrmEntity
    {
        /// <summary>
        /// Each old Property method maps onto the Attribute method named in its Obsolete message,
        /// for example AddProperty onto SetupAttribute. AddProperty also takes an attributeType
        /// that SetupAttribute lacks.
        /// </summary>
        [Obsolete("Deprecated. Use SetupAttribute method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        int AddProperty(string name, int attributeType, string refType);
        [Obsolete("Deprecated. Use GetAttributesCount method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        int GetPropertiesCount();
        [Obsolete("Deprecated. Use SetAttributeValue method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        void SetPropertyValue(int index, object value);
        [Obsolete("Deprecated. Use GetAttributeValue method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        object GetPropertyValue(int index);
        [Obsolete("Deprecated. Use GetAttributeValue method instead."), EditorBrowsable(EditorBrowsableState.Never)]
        object GetPropertyValue(string name);
        object ConstructDynamicEntity();

        ICrmEntity Clone();

        int SetupAttribute(string name, string refType);
        int GetAttributesCount();
        void SetAttributeValue(int index, object value);
        void SetAttributeValue(string name, object value);
        object GetAttributeValue(int index);
        object GetAttributeValue(string name);
        string GetAttributeName(int index);
        string Name { get; }
    }
}
