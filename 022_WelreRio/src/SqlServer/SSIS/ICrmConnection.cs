namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    /// <summary>
    /// <para>
    /// [ATTENTION] Use of this Dynamics CRM IConnection is deprecated. Do not use it.
    /// It will be completely removed in the upcoming major versions.
    /// Instead, use the WelreRio.Dynamics.Crm.IConnection interface.
    /// </para>
    /// <para>
    /// Interface for CRM 2011 integration.
    /// </para>
    /// </summary>
    [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IConnection interface instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GuidAttribute("AD253D27-B69D-4FF6-A670-D885EFF19C42")]
    [ComVisibleAttribute(true)]
    public interface ICrmConnection
    {
        /// <summary>
        /// Opens connection.
        /// </summary>
        void Connect();

        /// <summary>
        /// Closes connection.
        /// </summary>
        void Close();

        /// <summary>
        /// Detects if the connection is open.
        /// </summary>
        bool IsConnected();

        /// <summary>
        /// Returns underlying IOrganizationService.
        /// </summary>
        object GetService(int service);

        /// <summary>
        /// Gets the user organizations list.
        /// </summary>
        string[] GetOrganizations();

        /// <summary>
        /// Returns list of entity names. 
        /// </summary>
        /// <returns>List of entity names</returns>
        string[] GetEntityList(int privilege);

        /// <summary>
        /// Returns result from a FetchXML invocation.
        /// </summary>
        string Fetch(string fetchXML);

        /// <summary>
        /// Returns list of entity attribute information: name, type, read, create, update flags.
        /// </summary>
        /// <remarks>Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead.</remarks>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        ICrmAttribute[] GetEntityAttributes(string entity);

        /// <summary>
        /// Returns list of entity attribute information from FetchXML: name, type, read, create, update flags.
        /// </summary>
        /// <remarks>Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead.</remarks>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        ICrmAttribute[] GetFetchAttributes(string fetchXML);

        /// <summary>
        /// Construct vanilla CRM Entity.
        /// </summary>
        [Obsolete("Deprecated. Use GetEntity method instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        ICrmEntity ConstructEntity(string name);

        /// <summary>
        /// Creates new entity.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);

        /// <summary>
        /// Updates entity.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string UpdateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);

        /// <summary>
        /// Deletes entity.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void DeleteEntityRecord(ICrmEntity entity);

        /// <summary>
        /// Creates or updates entity.
        /// </summary>
        [Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string UpsertEntityRecord(ICrmEntity entity, bool ignoreMissingId);

        /// <summary>
        /// Returns a new <see cref="IEntity"/> instance.
        /// Use this method instead of the deprecated ConstructEntity.
        /// </summary>
        /// <param name="name">Entity name.</param>
        Dynamics.Crm.IEntity GetEntity(string name);

        /// <summary>
        /// Gets/sets server deployment type.
        /// </summary>
        int DeploymentType { get; set; }

        /// <summary>
        /// Gets/sets server host name.
        /// </summary>
        string ServerHost { get; set; }

        /// <summary>
        /// Gets/sets user name.
        /// </summary>
        string ServerUser { get; set; }

        /// <summary>
        /// Gets/sets user password.
        /// </summary>
        string ServerPassword { get; set; }

        /// <summary>
        /// Gets/sets organization name.
        /// </summary>
        string OrganizationName { get; set; }

        /// <summary>
        /// Gets/sets timeout value.
        /// </summary>
        int ServerTimeout { get; set; }

        /// <summary>
        /// Gets/sets re-use same connection flag.
        /// </summary>
        bool RetainSameConnection { get; set; }

        /// <summary>
        /// Gets/sets compression flag.
        /// </summary>
        bool Compression { get; set; }

        /// <summary>
        /// Gets/sets connection sharing flag.
        /// </summary>
        bool ConnectionSharing { get; set; }

        /// <summary>
        /// Gets/sets live url.
        /// </summary>
        [Obsolete("Deprecated. Use ServerHost instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        string LiveUrl
        {
            // Obsolete and hidden from the editor. ServerHost replaces it, but the member must
            // stay so existing COM callers and saved settings still bind. The getter and setter
            // are both kept for the same reason.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets caller id value.
        /// </summary>
        string CallerId { get; set; }

        /// <summary>
        /// Gets/sets proxy host name.
        /// </summary>
        string ProxyHost { get; set; }

        /// <summary>
        /// Gets/sets proxy port.
        /// </summary>
        int ProxyPort { get; set; }

        /// <summary>
        /// Gets/sets proxy user name.
        /// </summary>
        string ProxyUser { get; set; }

        /// <summary>
        /// Gets/sets proxy password.
        /// </summary>
        string ProxyPassword { get; set; }
    }
}
