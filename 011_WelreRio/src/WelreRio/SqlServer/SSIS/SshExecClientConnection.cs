/*
 * Opens an exec channel on an SSH connection when constructed and exposes it; disposing closes the
 * whole connection.
 */
using System;
using Tamir.SharpSsh.jsch;

namespace WelreRio.SqlServer.SSIS
{
    internal class SshExecClientConnection : IDisposable
    {
        private ISshClientConnection m_connection;
        private ChannelExec m_channel;

        public SshExecClientConnection(ISshClientConnection sshClientConn)
        {
            m_connection = sshClientConn;
            // The cast throws InvalidCastException if Connect returns a channel that is not a
            // ChannelExec.
            m_channel = (ChannelExec)m_connection.Connect("exec");
        }

        public void Dispose()
        {
            m_connection.Close();
        }

        public ChannelExec Channel { get { return m_channel; } }
    }
}
