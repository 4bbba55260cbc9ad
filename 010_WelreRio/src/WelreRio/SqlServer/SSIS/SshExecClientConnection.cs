/*
 * Opens an "exec" channel when constructed and exposes it through Channel; disposing closes the
 * underlying connection.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;
using Tamir.SharpSsh.jsch;

namespace WelreRio.SqlServer.SSIS
{
    class SshExecClientConnection : IDisposable
    {
        private ISshClientConnection m_connection;
        private ChannelExec m_channel;

        public SshExecClientConnection(ISshClientConnection sshClientConn)
        {
            m_connection = sshClientConn;
            // The cast throws InvalidCastException if Connect returns some other channel type.
            m_channel = (ChannelExec)m_connection.Connect("exec");
        }

        public void Dispose()
        {
            m_connection.Close();
        }

        public ChannelExec Channel { get { return m_channel; } }
    }
}
