/*
 * COM-visible contract for a connection to a remote server. Callers set host, application,
 * contract, data set, credentials, timeout, virtual directory and proxy properties, then call
 * Connect, which returns an object. Entity names are listed either by an unsigned operation code
 * or, for composite entities, under a root name. GetEntity hands back an IEntity for a name, and
 * Close and IsConnected manage the connection's lifetime.
 */
namespace WelreRio.Sage
{
    using System;
    using system = System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The fixed Guid keeps the COM interface identity stable; changing it, or reordering members,
    /// breaks COM clients that are already bound to the interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("8024D98B-541A-4F86-9387-BC0D68DAFD36")]
    public interface IConnection
    {
        #region Methods
        object              Connect();
        void                Close();
        Boolean             IsConnected();
        String[]            GetEntityList( UInt32 operation );
        String[]            GetCompositeEntityList( String root );
        IEntity             GetEntity( String name );
        #endregion

        #region Properties
        String              ServerHost
        {
            get;
            set;
        }
        String              ApplicationName
        {
            get;
            set;
        }
        String              ContractName
        {
            get;
            set;
        }
        String              DataSet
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
        String              VirtualDirectory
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
