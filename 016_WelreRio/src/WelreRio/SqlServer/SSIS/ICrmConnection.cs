/*
 * Deprecated COM-visible connection contract for a CRM server. Callers set host, credentials,
 * organization, timeout, sharing, compression and proxy properties and then call Connect. After
 * that they can list organizations or entities, run fetch queries, or obtain an IEntity through
 * GetEntity. Every record method built on ICrmEntity and both attribute lookups are marked
 * Obsolete and point to GetEntity and IEntity instead. Connect returns nothing here, so connection
 * state is read through IsConnected.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using WelreRio.Dynamics.Crm;
    using system = System;

    /// <summary>
    /// Obsolete raises a compiler warning at each use and EditorBrowsable Never hides the member
    /// from IntelliSense; both still leave the interface callable through COM.
    /// </summary>
    [ComVisible(true)]
    [Guid("9BF2DB90-5EC0-464A-9C91-472AB3FC867B")]
    [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IConnection interface instead." )]
    [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
    public interface ICrmConnection
    {
        #region Methods
        void                Connect();
        void                Close();
        Boolean             IsConnected();
        /// <summary>
        /// Takes an integer service code and returns the service object untyped.
        /// </summary>
        Object              GetService( int service );
        String[]            GetOrganizations();
        /// <summary>
        /// Filters the entity names by an integer privilege code.
        /// </summary>
        String[]            GetEntityList( int privilege );
        /// <summary>
        /// Takes a fetch query string and returns the result as a string.
        /// </summary>
        String              Fetch( String fetchXML );
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        ICrmAttribute[]     GetEntityAttributes( String entity );
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity.GetAttributes method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        ICrmAttribute[]     GetFetchAttributes( String fetchXML );
        [system.Obsolete( "Deprecated. Use GetEntity method instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        ICrmEntity          ConstructEntity( String name );
        /// <summary>
        /// Create, update and upsert each return a string and take a flag for ignoring a missing
        /// id; create and update also take a duplicate-detection flag.
        /// </summary>
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead." )]
        [system.ComponentModel.EditorBrowsable(system.ComponentModel.EditorBrowsableState.Never)]
        String              CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead." )]
        [system.ComponentModel.EditorBrowsable(system.ComponentModel.EditorBrowsableState.Never)]
        String              UpdateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate);
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        void                DeleteEntityRecord( ICrmEntity entity );
        [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead." )]
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        String              UpsertEntityRecord( ICrmEntity entity, bool ignoreMissingId );
        /// <summary>
        /// Returns IEntity, not the obsolete ICrmEntity; it is the only entity accessor here not
        /// marked Obsolete.
        /// </summary>
        IEntity             GetEntity( String name );
        #endregion

        #region Properties
        /// <summary>
        /// DeploymentType is hidden from IntelliSense but not marked Obsolete, so using it raises
        /// no warning.
        /// </summary>
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        Int32               DeploymentType
        {
            get;
            set;
        }	
        String              ServerHost
        {
            get;
            set;
        }
        String              ServerUser
        {
            get;
            set;
        }
        String              ServerPassword
        {
            get;
            set;
        }
        String              OrganizationName
        {
            get;
            set;
        }
        Int32               ServerTimeout
        {
            get;
            set;
        }
        Boolean             RetainSameConnection
        {
            get;
            set;
        }
        Boolean             Compression
        {
            get;
            set;
        }
        Boolean             ConnectionSharing
        {
            get;
            set;
        }
        /// <summary>
        /// LiveUrl is marked Obsolete in favour of ServerHost, so a value set here belongs in
        /// ServerHost.
        /// </summary>
        [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
        [system.Obsolete( "Deprecated. Use ServerHost instead." )]
        String              LiveUrl
        {
            get;
            set;
        }
        String              CallerId
        {
            get;
            set;
        }
        String              ProxyHost
        {
            get;
            set;
        }
        Int32               ProxyPort
        {
            get;
            set;
        }
        String              ProxyUser
        {
            get;
            set;
        }
        String              ProxyPassword
        {
            get;
            set;
        }
        #endregion
    }
}
