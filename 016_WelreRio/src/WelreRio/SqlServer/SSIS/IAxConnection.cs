/*
 * Deprecated COM-visible connection contract. Obsolete raises a compiler warning at each use, and
 * EditorBrowsable Never hides the interface from IntelliSense. Settings cover user, domain,
 * connector assembly, proxy, company, language, object server and configuration. GetTables filters
 * by an integer access type, GetTableFields returns IAxTableField metadata, and GetTableId maps a
 * table name to its integer id.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Runtime.InteropServices;
    using system = System;
	
    /// <summary>
    /// The fixed Guid keeps the COM identity stable, so the interface stays bindable for COM
    /// clients even while it is deprecated.
    /// </summary>
    [ComVisible(true)]
    [Guid("5BE5264F-7C24-41DD-8C65-C53D29FAEE54")]
    [system.Obsolete( "Deprecated. Use WelreRio.Dynamics.AX.IConnection interface instead." )]
    [system.ComponentModel.EditorBrowsable( system.ComponentModel.EditorBrowsableState.Never )]
    public interface IAxConnection
    {
        #region Methods
        Object              Connect();
        void                Close();
        Boolean             IsConnected();
        String[]            GetTables( Int32 accessType );
        IAxTableField[]     GetTableFields( String name );
        Int32               GetTableId( String name );
        #endregion

        #region Properties
        String              ServerUser
        {
            get;
            set;
        }
        String              ServerDomain
        {
            get;
            set;
        }
        Boolean             RetainSameConnection
        {
            get;
            set;
        }
        String              ConnectorAssembly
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
        String              ProxyDomain
        {
            get;
            set;
        }
        String              Company
        {
            get;
            set;
        }
        String              Language
        {
            get;
            set;
        }
        String              ObjectServer
        {
            get;
            set;
        }
        String              Configuration
        {
            get;
            set;
        }
        #endregion
    }
}
