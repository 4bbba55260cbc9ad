// Shared by the loopback service stand-ins (SugarCRM, Salesforce, SharePoint, NetSuite): a free TCP port on this machine.
using System.Net;
using System.Net.Sockets;

namespace Loopback
{
    internal static class LoopbackPort
    {
        /// <summary>A port no listener holds right now, for the stand-in's own HTTP listener.</summary>
        public static int Free()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
