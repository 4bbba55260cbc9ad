// Stand-in for Rebex certificates: wraps System.Security.Cryptography.X509Certificates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
    public class Certificate : IDisposable
    {
        internal Certificate(X509Certificate2 certificate)
        {
            X509 = certificate;
        }

        internal X509Certificate2 X509 { get; }

        public static Certificate LoadPfx(string path, string password)
        {
            return new Certificate(new X509Certificate2(File.ReadAllBytes(path), password, X509KeyStorageFlags.Exportable));
        }

        public static Certificate LoadDer(string path)
        {
            return new Certificate(new X509Certificate2(File.ReadAllBytes(path)));
        }

        public void Dispose()
        {
            X509.Reset();
        }
    }

    public class CertificateChain : List<Certificate>
    {
        /// <summary>The certificates of a PFX file (the first holds the private key).</summary>
        public static CertificateChain LoadPfx(string path, string password)
        {
            var collection = new X509Certificate2Collection();
            collection.Import(File.ReadAllBytes(path), password, X509KeyStorageFlags.Exportable);
            var chain = new CertificateChain();
            foreach (var certificate in collection)
                chain.Add(new Certificate(certificate));
            return chain;
        }
    }

    /// <summary>Finds the certificates (with private keys) used to decrypt and to validate signatures.</summary>
    public class CertificateFinder
    {
        internal CertificateFinder(IEnumerable<Certificate> certificates)
        {
            Certificates = new List<Certificate>(certificates);
        }

        internal List<Certificate> Certificates { get; }

        public static CertificateFinder CreateFinder(CertificateChain chain)
        {
            return new CertificateFinder(chain);
        }
    }
}

namespace Rebex.Security.Cryptography.Pkcs
{
    [Flags]
    public enum ValidationOptions
    {
        None = 0
    }

    public class SignatureValidationResult
    {
        internal SignatureValidationResult(bool valid)
        {
            Valid = valid;
        }

        public bool Valid { get; }
    }
}
