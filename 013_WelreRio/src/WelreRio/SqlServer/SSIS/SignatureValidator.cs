/*
 * Decides whether a certificate is trusted by building a chain from it to a self-signed CA root
 * through a pool of intermediate certificates, then optionally checking whether it has been
 * revoked. VerifyCertificate is the entry point. It sorts the supplied certificates into roots and
 * intermediates, adds certificates loaded from a folder or a Windows certificate store, runs the
 * chain build, and then does the revocation check. Revocation tries OCSP first and falls back to
 * the CRL distribution points. Issuers are found by matching distinguished names. Every failure is
 * reported as an exception, and success means returning normally.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Pkix;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using Org.BouncyCastle.X509.Store;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace WelreRio.SqlServer.SSIS
{
    public static class SignatureValidator
    {
        /// <summary>
        /// Returns only when a chain is built and, if requested, revocation passes. A self-signed
        /// input is rejected before any loading. Non-self-signed built-in certificates always join
        /// the intermediate pool. Self-signed built-ins become roots only when
        /// verifyWithBuiltInRootCertificates is true; otherwise they are dropped.
        /// </summary>
        public static void VerifyCertificate(X509Certificate cert, HashSet<X509Certificate> builtInCerts, bool verifyWithBuiltInRootCertificates, string rootCertificateLocation, string intermediateCertificateLocation, bool useMachineCertificateStore, bool checkCertificateRevocation)
        {
            if (IsSelfSigned(cert))
                throw new CertificateException(Res.SignatureValidator.ErrCertificateSelfSigned);
            HashSet<X509Certificate> builtInRootCerts = new HashSet<X509Certificate>();
            HashSet<X509Certificate> allCerts = new HashSet<X509Certificate>();
            foreach (X509Certificate builtInCert in builtInCerts)
            {
                if (IsSelfSigned(builtInCert))
                    builtInRootCerts.Add(builtInCert);
                else
                    allCerts.Add(builtInCert);
            }

            // The intermediate location is loaded even when built-ins already supply
            // intermediates. A path-like location that does not exist throws here, before any
            // chain work.
            allCerts = allCerts.Concat(LoadCertificates(intermediateCertificateLocation, useMachineCertificateStore)).ToHashSet();
            // Passing needs at least one certificate from built-in non-self-signed ones plus the
            // intermediate location.
            if (allCerts.Count == 0)
                throw new FileNotFoundException(string.Format(Res.SignatureValidator.ErrNoCertificatesFoundForType_1P, "trusted intermediate"));

            var rootCerts = LoadCertificates(rootCertificateLocation, useMachineCertificateStore);
            if (verifyWithBuiltInRootCertificates)
                rootCerts = rootCerts.Concat(builtInRootCerts).ToHashSet();
            // This count is taken before GetRootCertificates filters the set. A location holding
            // only non-CA or non-self-signed certificates passes this check but ends with no trust
            // anchors, so the chain build fails.
            if (rootCerts.Count == 0)
                throw new FileNotFoundException(string.Format(Res.SignatureValidator.ErrNoCertificatesFoundForType_1P, "trusted root"));

            // Narrows the candidate roots to self-signed CA certificates, which become the PKIX
            // trust anchors.
            rootCerts = GetRootCertificates(rootCerts);

            try
            {
                ValidateCertificate(cert, rootCerts, allCerts);
            }
            catch (PkixCertPathBuilderException ex)
            {
                // Rewraps the failure with both locations and the inner message. The original
                // exception is not attached as the inner exception.
                throw new PkixCertPathBuilderException(string.Format(Res.SignatureValidator.ErrBuildingCertificateChainFailed_3P, rootCertificateLocation, intermediateCertificateLocation, ex.Message));
            }

            // Roots are added to the issuer candidates so that a certificate issued directly by a
            // root can still find its issuer for OCSP and CRL checks.
            if (checkCertificateRevocation)
                CheckCertificateRevocation(cert, allCerts.Concat(rootCerts).ToHashSet());
        }

        /// <summary>
        /// In BouncyCastle, GetBasicConstraints returns -1 for a non-CA certificate and the path
        /// length limit otherwise, so a value of 0 or more keeps only CA certificates. A CA
        /// certificate must also pass IsSelfSigned to be kept.
        /// </summary>
        private static HashSet<X509Certificate> GetRootCertificates(HashSet<X509Certificate> builtInCerts)
        {
            // We need to filter self signed certificates
            HashSet<X509Certificate> result = new HashSet<X509Certificate>();
            foreach (X509Certificate cert in builtInCerts)
            {
                if (cert.GetBasicConstraints() >= 0 && IsSelfSigned(cert))
                    result.Add(cert);
            }
            return result;
        }

        /// <summary>
        /// The built path is thrown away; the call is made only for its exception. Build throws
        /// PkixCertPathBuilderException when no path from the certificate reaches any anchor
        /// through allCerts.
        /// </summary>
        private static void ValidateCertificate(X509Certificate certificate, HashSet<X509Certificate> rootCerts, HashSet<X509Certificate> allCerts)
        {
            // Setup selector for PKIX validation
            X509CertStoreSelector selector = new X509CertStoreSelector();
            selector.Certificate = certificate;

            var anchors = new HashSet<TrustAnchor>();
            foreach (X509Certificate cert in rootCerts)
                anchors.Add(new TrustAnchor(cert, null));

            // Setup PKIX params
            PkixBuilderParameters pkixParams = new PkixBuilderParameters(anchors, selector);
            // Revocation is left to CheckCertificateRevocation, so the chain build checks only
            // signatures, validity and constraints.
            pkixParams.IsRevocationEnabled = false;
            IStore<X509Certificate> allIntermStores = CollectionUtilities.CreateStore(allCerts);
            pkixParams.AddStoreCert(allIntermStores);

            // Dry Run
            var pbb = new PkixCertPathBuilder();
            pbb.Build(pkixParams);
        }

        /// <summary>
        /// Any exception thrown during OCSP leaves ocspStatus null and drops through to CRLs. That
        /// includes a missing OCSP URL, a network error, a missing issuer, or a response that is
        /// not a BasicOcspResp. When OCSP gives no answer and the certificate lists no CRL URLs,
        /// the method returns without any revocation evidence.
        /// </summary>
        private static void CheckCertificateRevocation(X509Certificate certificate, HashSet<X509Certificate> allCerts)
        {
            SingleResp ocspStatus = null;

            // Perform OSCP:
            try
            {
                OcspResp response = TryOscpValidation(certificate, allCerts);
                if (response.Status == OcspRespStatus.Successful)
                {
                    BasicOcspResp ocspResponse = (BasicOcspResp)response.GetResponseObject();
                    X509Certificate issuerCertificate = FindIssuerCertificate(certificate, allCerts);
                    // An entry is accepted only if the response signature checks out and the entry
                    // matches both the serial number and the issuer hash. This keeps entries about
                    // other certificates in the same response from being used.
                    if (IsSignedByOcspResponder(ocspResponse, issuerCertificate))
                        ocspStatus = ocspResponse.Responses.FirstOrDefault(r => r.GetCertID().SerialNumber.Equals(certificate.SerialNumber) && r.GetCertID().MatchesIssuer(issuerCertificate));
                }
            }
            catch
            {
                // If OCSP fails, fall back to CRLs.
            }

            if (ocspStatus != null)
            {
                // Anything other than Good, such as a revoked or unknown status, rejects the
                // certificate outright, with no CRL fallback.
                if (ocspStatus.GetCertStatus() == CertificateStatus.Good)
                    return; // We are good! Finish here.
                else
                    throw new CertificateExpiredException(Res.SignatureValidator.ErrOscpCheckFailed);
            }

            // Perform CRL:
            List<string> crlUrls = GetCrlUrl(certificate);
            // The issuer is looked up only when there is something to verify.
            // FindIssuerCertificate throws when no candidate has the issuer's DN.
            X509Certificate crlIssuer = crlUrls.Count > 0 ? FindIssuerCertificate(certificate, allCerts) : null;
            // Every listed distribution point is fetched and must pass, except LDAP ones when an
            // HTTP one is also listed; one revoked entry in any list rejects the certificate.
            bool hasHttpCrl = crlUrls.Any(u => u.StartsWith("http://") || u.StartsWith("https://"));
            foreach (string crlUrl in crlUrls)
            {
                if (hasHttpCrl && crlUrl.StartsWith("ldap://"))
                    continue;
                X509Crl crl = GetCrl(crlUrl);

                // The CRL must name the certificate's issuer and carry that issuer's signature, so
                // a CRL signed by any other party is rejected. Verify throws on a bad signature.
                if (!crl.IssuerDN.Equivalent(crlIssuer.SubjectDN))
                    throw new CrlException(string.Format(Res.SignatureValidator.ErrCrlCheckFailed_1P, crlUrl));
                crl.Verify(crlIssuer.GetPublicKey());

                if (crl.IsRevoked(certificate))
                    throw new CertificateExpiredException(string.Format(Res.SignatureValidator.ErrCrlCheckFailed_1P, crlUrl));
            }
        }

        /// <summary>
        /// The issuer key is tried first. After that, a responder certificate embedded in the
        /// response is accepted only if it has the OCSP-signing extended key usage, names the
        /// issuer as its own issuer, is currently valid, and is signed by the issuer key. Any
        /// exception while checking one responder skips just that responder.
        /// </summary>
        private static bool IsSignedByOcspResponder(BasicOcspResp response, X509Certificate issuer)
        {
            if (response.Verify(issuer.GetPublicKey()))
                return true;

            foreach (X509Certificate responder in response.GetCerts() ?? new X509Certificate[0])
            {
                try
                {
                    var usage = responder.GetExtendedKeyUsage();
                    if (usage == null || !usage.Any(o => o.Id == KeyPurposeID.id_kp_OCSPSigning.Id))
                        continue;
                    if (!responder.IssuerDN.Equivalent(issuer.SubjectDN) || !responder.IsValidNow)
                        continue;
                    responder.Verify(issuer.GetPublicKey());
                    if (response.Verify(responder.GetPublicKey()))
                        return true;
                }
                catch (Exception)
                {
                    // Not a usable responder certificate, try the next one.
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a single SHA-1 CertificateID request from the issuer's name and key hashes plus
        /// the serial number, then POSTs its DER encoding to the certificate's OCSP URL. No nonce
        /// is added. The caller checks the response status and signature.
        /// </summary>
        private static OcspResp TryOscpValidation(X509Certificate cert, HashSet<X509Certificate> allCerts)
        {
            X509Certificate issuerCertificate = FindIssuerCertificate(cert, allCerts);

            CertificateID certId = new CertificateID(CertificateID.HashSha1, issuerCertificate, cert.SerialNumber);
            OcspReqGenerator ocspReqGenerator = new OcspReqGenerator();
            ocspReqGenerator.AddRequest(certId);
            byte[] req = ocspReqGenerator.Generate().GetEncoded();

            string ocspurl = GetOcspUrl(cert);
            // A certificate without an OCSP access location throws here, and the caller treats
            // that as a reason to fall back to CRLs.
            if (string.IsNullOrEmpty(ocspurl))
                throw new MissingFieldException(Res.SignatureValidator.ErrOscpUrlPropertyMissing);

            // start connection
            WebRequest webRequest = WebRequest.Create(ocspurl);
            webRequest.ContentType = "application/ocsp-request";
            webRequest.Method = "POST";

            using (Stream stream = webRequest.GetRequestStream())
            {
                stream.Write(req, 0, req.Length);

                using (WebResponse webResponse = webRequest.GetResponse())
                    return new OcspResp(webResponse.GetResponseStream());
            }
        }

        /// <summary>
        /// Takes the first candidate whose subject equals the subject's issuer DN. First throws
        /// InvalidOperationException when nothing matches. Verify throws if that candidate did not
        /// sign the subject; other candidates with the same DN are not tried.
        /// </summary>
        private static X509Certificate FindIssuerCertificate(X509Certificate subject, HashSet<X509Certificate> possibleIssuers)
        {
            X509CertStoreSelector issuer_cert_filter = new X509CertStoreSelector();
            issuer_cert_filter.Subject = subject.IssuerDN;
            IStore<X509Certificate> issuer_cert_store = CollectionUtilities.CreateStore(possibleIssuers);
            X509Certificate issuer = issuer_cert_store.EnumerateMatches(issuer_cert_filter).First();

            subject.Verify(issuer.GetPublicKey());

            return issuer;
        }

        /// <summary>
        /// Returns the first OCSP entry in Authority Information Access, read as an IA5 string. It
        /// returns null when the extension or an OCSP entry is absent.
        /// </summary>
        private static string GetOcspUrl(X509Certificate cert)
        {
            Asn1OctetString extval = cert.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            if (extval == null)
                return null;

            var infoAccess = (Asn1Sequence)X509ExtensionUtilities.FromExtensionValue(extval);
            foreach (Asn1Encodable element in infoAccess)
            {
                AccessDescription description = AccessDescription.GetInstance(element);

                if (description.AccessMethod.Equals(AccessDescription.IdADOcsp))
                    return DerIA5String.GetInstance(GeneralName.GetInstance(description.AccessLocation).Name).GetString();
            }

            return null;
        }

        /// <summary>
        /// Collects URIs only from full-name distribution points. Relative names and non-URI
        /// general names are skipped. For example, a point listing a directory name and an http URI
        /// contributes only the URI. A certificate without the extension yields an empty list.
        /// </summary>
        private static List<String> GetCrlUrl(X509Certificate cert)
        {
            Asn1OctetString octext = cert.GetExtensionValue(X509Extensions.CrlDistributionPoints);

            List<string> crlList = new List<string>();
            if (octext == null)
                return crlList;

            var asn1InputStream = new Asn1InputStream(octext.GetOctets());
            var obj = asn1InputStream.ReadObject();
            CrlDistPoint distP = CrlDistPoint.GetInstance(obj);

            foreach (DistributionPoint point in distP.GetDistributionPoints())
            {
                DistributionPointName distributionPointName = point.DistributionPointName;
                if (distributionPointName == null || distributionPointName.Type != DistributionPointName.FullName)
                    continue;

                GeneralName[] array = GeneralNames.GetInstance(distributionPointName.Name).GetNames();
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].TagNo == GeneralName.UniformResourceIdentifier)
                    {
                        string uri = DerIA5String.GetInstance(array[i].Name).GetString();
                        crlList.Add(uri);
                    }
                }
            }
            return crlList;
        }

        /// <summary>
        /// The ldap, http and https schemes are all fetched through the same WebRequest path. Any
        /// other prefix throws NotSupportedException, and that stops the whole revocation check.
        /// </summary>
        private static X509Crl GetCrl(string url)
        {
            if (url.StartsWith("ldap://") || url.StartsWith("http://") || url.StartsWith("https://"))
                return GetCrlHttp(url);
            else
                throw new NotSupportedException(string.Format(Res.SignatureValidator.ErrUnexpectedCrlUrl, url));
        }

        /// <summary>
        /// Only the first CRL parsed from the body is used. First throws when the body holds none.
        /// </summary>
        private static X509Crl GetCrlHttp(string url)
        {
            WebRequest webRequest = WebRequest.Create(url);

            using (WebResponse webResponse = webRequest.GetResponse())
            using (Stream crlStream = webResponse.GetResponseStream())
                return new X509CrlParser().ParseCrls(crlStream).First();
        }

        /// <summary>
        /// A value containing a slash or backslash is treated as a directory. Any other value is
        /// treated as a store name, for example "CA", opened read-only in LocalMachine or
        /// CurrentUser. Store certificates are converted to BouncyCastle objects through their raw
        /// DER bytes.
        /// </summary>
        private static HashSet<X509Certificate> LoadCertificates(string path, bool useMachineCertificateStore)
        {
            if (path.Contains("\\") || path.Contains("/"))
            {
                if (!Directory.Exists(path))
                    throw new DirectoryNotFoundException(string.Format(Res.SignatureValidator.ErrPathNonExistent, path));

                return LoadFromDirectory(path).ToHashSet();
            }

            StoreLocation storLocation = useMachineCertificateStore ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;
            using (X509Store certStore = new X509Store(path, storLocation))
            {
                certStore.Open(OpenFlags.ReadOnly);
                return certStore.Certificates.Cast<X509Certificate2>().Select(cert => new X509CertificateParser().ReadCertificate(cert.RawData)).ToHashSet();
            }
        }

        /// <summary>
        /// Evaluated lazily, so files are read only when the sequence is enumerated. It takes
        /// top-level .cer files and then .crt files, reading each file as one certificate.
        /// </summary>
        public static IEnumerable<X509Certificate> LoadFromDirectory(string path)
        {
            var certParser = new X509CertificateParser();
            foreach (var cerFilePath in Directory.GetFiles(path, "*.cer").Concat(Directory.GetFiles(path, "*.crt")))
            {
                var certData = File.ReadAllBytes(cerFilePath);
                var cert = certParser.ReadCertificate(certData);
                yield return cert;
            }
        }

        /// <summary>
        /// Self-signed here means the subject and issuer DNs are equivalent and the signature
        /// verifies with the certificate's own key. Signature and key errors give false, while any
        /// other exception propagates to the caller.
        /// </summary>
        private static bool IsSelfSigned(X509Certificate cert)
        {
            try
            {
                // Check subject/issuer equality
                if (!cert.SubjectDN.Equivalent(cert.IssuerDN))
                    return false;

                // Check signature using the certificate's public key
                AsymmetricKeyParameter publicKey = cert.GetPublicKey();
                cert.Verify(publicKey);

                // Cert was successfully verified using its public key
                return true;
            }
            catch (SignatureException)
            {
                return false;
            }
            catch (InvalidKeyException)
            {
                return false;
            }
        }
    }
}
