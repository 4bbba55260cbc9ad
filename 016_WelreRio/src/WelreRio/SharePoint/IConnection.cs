/*
 * COM-visible connection contract. Host, credentials, timeout, deployment type, compression,
 * connection sharing, token and proxy settings, including a bypass list and a local-bypass flag,
 * are properties. Connect returns an object, GetService takes an integer service code, and
 * GetTokenCookie returns a string.
 */
namespace WelreRio.SharePoint
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("56F5A3AD-645F-4990-A638-0E1B1FE44672")]
    public interface IConnection
    {
        object Connect();
        void Close();
        bool IsConnected();
        object GetService(int service);
        string GetTokenCookie();

        int DeploymentType { get; set; }

        string ServerHost { get; set; }

        string ServerUser { get; set; }

        string ServerPassword { get; set; }

        int ServerTimeout { get; set; }

        bool RetainSameConnection { get; set; }    

        bool Compression { get; set; }

        bool ConnectionSharing { get; set; }

        string Token { get; set; }

        string ProxyHost { get; set; }

        int ProxyPort { get; set; }

        string ProxyUser { get; set; }

        string ProxyPassword { get; set; }

        string ProxyBypassList { get; set; }

        bool ProxyBypassLocal { get; set; }
    }
}
