/*
 * Produces challenge bytes of a requested length and exposes the local and remote X.509
 * certificates.
 */
using System.Security.Cryptography.X509Certificates;

namespace OftpConnector
{
    public interface IOftpSecurity
    {
        byte[] GenerateChallenge(int length);

        X509Certificate2 LocalCertificate { get; }

        X509Certificate2 RemoteCertificate { get; }
    }
}
