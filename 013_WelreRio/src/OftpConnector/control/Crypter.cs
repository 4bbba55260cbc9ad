/*
 * Provides the session's cryptography through CMS and hashing. It encrypts for the remote
 * certificate, decrypts and signs with the local one, and checks signed data against the remote
 * certificate. It also keeps a running hash of file data. Setup picks the hash algorithm from the
 * file's cipher selection. HashBytes, ResetHash and GetHash then work on that hasher; while the
 * selection is Off they do nothing or return null.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using OftpConnector.data;

namespace OftpConnector.control
{
   internal sealed class Crypter:IDisposable, IOftpSigner, IOftpHasher
   {
      private readonly IOftpSecurity security;

      private readonly X509Certificate2 localCert;
      private readonly X509Certificate2 remoteCert;
      private readonly CmsSigner signer;

      private CipherSelection cipherAlg;
      private ICryptoTransform encryptor;
      private CryptoStreamMode encryptMode;
      private HashAlgorithm hasher;

      public Crypter(IOftpSecurity ns)
      {
         security = ns;
         localCert = ns.LocalCertificate;
         remoteCert = ns.RemoteCertificate;
         cipherAlg = CipherSelection.Off;
         signer = new CmsSigner(localCert);
      }

      static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

      public void Setup(CipherSelection algo, bool isSendingFile)
      {
         // Choosing the same selection again keeps the current hasher and its state. Mapping: Off
         // gives no hasher, the two SHA1 suites give SHA-1, the two SHA256 suites give SHA-256,
         // and any other suite gives SHA-512.
         if (algo == cipherAlg)
            return;
         cipherAlg = algo;
         if (cipherAlg == CipherSelection.Off)
            hasher = null;
         else
         if (algo == CipherSelection.On_3DES_PKCS15_SHA1 
          || algo == CipherSelection.On_AES256_PKCS15_SHA1)
            hasher = SHA1.Create();
         else
         if (algo == CipherSelection.On_3DES_PKCS15_SHA256 
          || algo == CipherSelection.On_AES256_PKCS15_SHA256)
            hasher = SHA256.Create();
         else
            hasher = SHA512.Create();

         if (algo == CipherSelection.On_3DES_PKCS15_SHA1 || algo == CipherSelection.On_3DES_PKCS15_SHA256 || algo == CipherSelection.On_3DES_PKCS15_SHA512)
         {
            var tdes = TripleDES.Create();
            tdes.Mode = CipherMode.CBC;
            tdes.KeySize = 128;
            return;
         }
         var aes = Aes.Create();
         aes.KeySize = 256;
         aes.Mode = CipherMode.CBC;
      }

      public byte[] GenerateChallenge()
      {
         return security.GenerateChallenge(20);
      }

      public IOftpSecurity SecurityHandler { get { return security; } }
      public byte[] EncryptBuffer(byte[] clearData)
      {
         // The content is enveloped for the remote certificate only, so only the holder of its
         // private key can open it.
         var cms = new EnvelopedCms(new ContentInfo(clearData));
         cms.Encrypt(new CmsRecipient(remoteCert));
         return cms.Encode();
      }

      public byte[] DecryptBuffer(byte[] cipherData)
      {
         var cms = new EnvelopedCms();
         cms.Decode(cipherData);
         // Decryption looks for a matching recipient among the local certificate only.
         cms.Decrypt(new X509Certificate2Collection(localCert));

         return cms.ContentInfo.Content;
      }

      public bool VerifyChallenge(byte[] chall, byte[] resp)
      {
         // Passes only when the response equals the challenge byte for byte, lengths included.
         return chall.SequenceEqual(resp); 
      }

      public CryptoStream GetEncryptionStream(Stream baseStream)
      {
         return new CryptoStream(baseStream, encryptor, encryptMode);
      }

      public byte[] SignBuffer(byte[] data)
      {
         var sig = new SignedCms(new ContentInfo(data));
         // Signs with the CmsSigner built from the local certificate at construction. The encoded
         // message carries the content itself.
         sig.ComputeSignature(signer);
         return sig.Encode();
      }

      public void VerifySignature(byte[] dat, bool larmOnError = false)
      {
         SignedCms sig = new SignedCms();
         sig.Decode(dat);
         // With larmOnError false, only the signature itself is checked. With true, the signer
         // certificate chain is validated as well. Either failure throws CryptographicException.
         sig.CheckSignature(!larmOnError);
         // Every signer must be the remote certificate, where one is set.
         foreach (SignerInfo si in sig.SignerInfos)
         {
            if (remoteCert != null && (si.Certificate == null || !si.Certificate.RawData.SequenceEqual(remoteCert.RawData)))
               throw new CryptographicException("Signer certificate does not match the remote certificate.");
         }
      }

      public CryptoStream GetSigningStream(Stream baseStream)
      {
         throw new NotSupportedException();
      }

      public void ResetHash() 
      { 
         hasher?.Initialize();          
      }

      public void HashBytes(byte[] buffer, int start, int len)
      {
         hasher?.TransformBlock(buffer, start, len, null, 0); 
      }

      public byte[] GetHash()
      { 
         if (hasher!=null)
         {
            // Finalises with an empty block and returns the digest of everything hashed since the
            // last reset.
            hasher?.TransformFinalBlock(new byte[0],0,0);
            return hasher?.Hash;
         }
         return null;
      }

      public void Dispose()
      {
         encryptor?.Dispose(); 
      }

      public static X509Certificate2 LoadCertificate(string path, string passwordKey, bool publicOnly=false)
      {
         var cert = new X509Certificate2(path, passwordKey);
         if (publicOnly)
            cert.PrivateKey?.Dispose();
         return cert;
      }

      public static byte[] GetRandomChallenge()
      {
         var tmp = new byte[20];
         // Fills 20 bytes from the shared static generator, without using the security handler.
         rng.GetBytes(tmp);
         return tmp;
      }

   }
}
