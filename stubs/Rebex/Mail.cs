// Stand-in for Rebex.Mail / Rebex.Mime: a mail message held as a MimeKit message (S/MIME through MimeKit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MimeKit;
using MimeKit.Cryptography;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Mime.Headers
{
    using Rebex.Mime;

    public class MimeHeaderCollection : IEnumerable<MimeHeader>
    {
        internal readonly List<MimeHeader> Items = new List<MimeHeader>();

        public void Add(string name, string value)
        {
            Items.Add(new MimeHeader(name, value));
        }

        public IEnumerator<MimeHeader> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ContentType
    {
        internal ContentType(string mediaType)
        {
            MediaType = mediaType;
        }

        public string MediaType { get; }

        public override string ToString() => MediaType;
    }

    public class ContentDisposition
    {
        internal ContentDisposition(MimeKit.ContentDisposition disposition)
        {
            Parameters = new MimeParameterList(disposition.Parameters);
        }

        public MimeParameterList Parameters { get; }
    }

    public class MimeParameterList
    {
        private readonly ParameterList parameters;

        internal MimeParameterList(ParameterList parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>The parameter's value, or null when it is missing.</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return parameters.TryGetValue(name, out value) ? value : null;
            }
        }
    }
}

namespace Rebex.Mime
{
    public class MimeHeader
    {
        public MimeHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }

        public string Raw => Convert.ToString(Value);
    }
}

namespace Rebex.Mail
{
    public enum MailPriority
    {
        Low,
        Normal,
        High
    }

    public class MailAddressCollection : List<InternetAddress>
    {
        public static explicit operator MailAddressCollection(string addresses)
        {
            var collection = new MailAddressCollection();
            if (!string.IsNullOrWhiteSpace(addresses))
                collection.AddRange(InternetAddressList.Parse(addresses));
            return collection;
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }

    public abstract class AttachmentBase
    {
        internal MimeEntity Entity;

        internal AttachmentBase(MimeEntity entity)
        {
            Entity = entity;
        }

        public string FileName
        {
            get
            {
                var part = Entity as MimePart;
                if (part != null && part.FileName != null)
                    return part.FileName;
                return Entity.ContentDisposition?.FileName ?? Entity.ContentType.Name;
            }
        }

        public Mime.Headers.ContentType ContentType => new Mime.Headers.ContentType(Entity.ContentType.MimeType);

        public Encoding Charset => Entity.ContentType.CharsetEncoding ?? Encoding.UTF8;

        public Mime.Headers.ContentDisposition ContentDisposition =>
            Entity.ContentDisposition == null ? null : new Mime.Headers.ContentDisposition(Entity.ContentDisposition);

        /// <summary>The decoded content (an attached message as its text).</summary>
        public Stream GetContentStream()
        {
            var stream = new MemoryStream();
            var part = Entity as MimePart;
            if (part != null)
                part.Content.DecodeTo(stream);
            else if (Entity is MessagePart)
                ((MessagePart)Entity).Message.WriteTo(stream);
            else
                Entity.WriteTo(stream);
            stream.Position = 0;
            return stream;
        }

        public void Save(string path)
        {
            using (var source = GetContentStream())
            using (var target = File.Create(path))
                source.CopyTo(target);
        }
    }

    public class Attachment : AttachmentBase
    {
        internal Attachment(MimeEntity entity) : base(entity)
        {
        }

        public Attachment(string path, string displayName, string mediaType)
            : base(CreatePart(path, displayName, mediaType))
        {
        }

        static MimePart CreatePart(string path, string displayName, string mediaType)
        {
            var part = new MimePart(string.IsNullOrEmpty(mediaType) ? "application/octet-stream" : mediaType)
            {
                Content = new MimeContent(new MemoryStream(File.ReadAllBytes(path))),
                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = displayName
            };
            return part;
        }

        /// <summary>The attached message, when the attachment is one; otherwise null.</summary>
        public MailMessage ContentMessage
        {
            get
            {
                var messagePart = Entity as MessagePart;
                return messagePart == null ? null : new MailMessage(messagePart.Message);
            }
        }
    }

    public class LinkedResource : AttachmentBase
    {
        internal LinkedResource(MimeEntity entity) : base(entity)
        {
        }

        public string ContentId => Entity.ContentId;
    }

    public class AttachmentCollection : List<Attachment>
    {
    }

    public class LinkedResourceCollection : List<LinkedResource>
    {
    }

    public class MailMessage : IDisposable
    {
        private MimeMessage loaded;
        private MimeEntity securedBody;

        public MailMessage()
        {
        }

        internal MailMessage(MimeMessage message)
        {
            FromMime(message);
        }

        public MailAddressCollection From { get; set; } = new MailAddressCollection();
        public MailAddressCollection To { get; set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; set; } = new MailAddressCollection();
        public MailAddressCollection Bcc { get; set; } = new MailAddressCollection();
        public string Subject { get; set; }
        public MimeHeaderCollection Headers { get; } = new MimeHeaderCollection();
        public string BodyText { get; set; }
        public string BodyHtml { get; set; }
        public MailPriority Priority { get; set; } = MailPriority.Normal;
        public DateTime Date { get; set; } = DateTime.Now;
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
        public LinkedResourceCollection Resources { get; } = new LinkedResourceCollection();
        public CertificateFinder CertificateFinder { get; set; }

        public void Load(Stream stream)
        {
            FromMime(MimeMessage.Load(stream));
        }

        public void Load(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                Load(stream);
        }

        public void Load(string path)
        {
            using (var stream = File.OpenRead(path))
                Load(stream);
        }

        public void Save(Stream stream)
        {
            ToMime().WriteTo(stream);
        }

        public void Save(string path)
        {
            using (var stream = File.Create(path))
                Save(stream);
        }

        private void FromMime(MimeMessage message)
        {
            loaded = message;
            securedBody = null;
            From = ToCollection(message.From);
            To = ToCollection(message.To);
            CC = ToCollection(message.Cc);
            Bcc = ToCollection(message.Bcc);
            Subject = message.Subject;
            BodyText = message.TextBody;
            BodyHtml = message.HtmlBody;
            Date = message.Date.LocalDateTime;
            Priority = message.Priority == MessagePriority.Urgent ? MailPriority.High
                : message.Priority == MessagePriority.NonUrgent ? MailPriority.Low : MailPriority.Normal;
            Attachments.Clear();
            Resources.Clear();
            foreach (var entity in message.Attachments)
                Attachments.Add(new Attachment(entity));
            foreach (var part in message.BodyParts.OfType<MimePart>().Where(p => !p.IsAttachment && p.ContentId != null))
                Resources.Add(new LinkedResource(part));
        }

        private static MailAddressCollection ToCollection(InternetAddressList list)
        {
            var collection = new MailAddressCollection();
            collection.AddRange(list);
            return collection;
        }

        internal MimeMessage ToMime()
        {
            var message = new MimeMessage();
            message.From.AddRange(From);
            message.To.AddRange(To);
            message.Cc.AddRange(CC);
            message.Bcc.AddRange(Bcc);
            message.Subject = Subject ?? string.Empty;
            message.Date = Date;
            message.Priority = Priority == MailPriority.High ? MessagePriority.Urgent
                : Priority == MailPriority.Low ? MessagePriority.NonUrgent : MessagePriority.Normal;
            foreach (var header in Headers)
                message.Headers.Add(header.Name, Convert.ToString(header.Value));
            message.Body = securedBody ?? ComposeBody();
            return message;
        }

        private MimeEntity ComposeBody()
        {
            if (loaded != null)
                return loaded.Body;

            var builder = new BodyBuilder { TextBody = BodyText, HtmlBody = BodyHtml };
            foreach (var attachment in Attachments)
                builder.Attachments.Add(attachment.Entity);
            foreach (var resource in Resources)
                builder.LinkedResources.Add(resource.Entity);
            return builder.ToMessageBody();
        }

        public void Sign(Certificate certificate)
        {
            using (var context = new TemporarySecureMimeContext())
                securedBody = MultipartSigned.Create(context, new CmsSigner(certificate.X509), securedBody ?? ComposeBody());
        }

        public void Encrypt(Certificate certificate)
        {
            using (var context = new TemporarySecureMimeContext())
            {
                var recipients = new CmsRecipientCollection { new CmsRecipient(certificate.X509) };
                securedBody = ApplicationPkcs7Mime.Encrypt(context, recipients, securedBody ?? ComposeBody());
            }
        }

        public bool IsSigned
        {
            get
            {
                var body = loaded?.Body;
                return body is MultipartSigned
                    || (body is ApplicationPkcs7Mime && ((ApplicationPkcs7Mime)body).SecureMimeType == SecureMimeType.SignedData);
            }
        }

        public bool IsEncrypted
        {
            get
            {
                var body = loaded?.Body as ApplicationPkcs7Mime;
                return body != null && body.SecureMimeType == SecureMimeType.EnvelopedData;
            }
        }

        /// <summary>Encrypted, and the certificate finder holds a certificate with a private key.</summary>
        public bool CanDecrypt
        {
            get { return IsEncrypted && CertificateFinder != null && CertificateFinder.Certificates.Any(c => c.X509.HasPrivateKey); }
        }

        public void Decrypt()
        {
            using (var context = CreateContext(true))
            {
                var decrypted = ((ApplicationPkcs7Mime)loaded.Body).Decrypt(context);
                var message = new MimeMessage(loaded.Headers.Where(h => h.Id != HeaderId.ContentType && h.Id != HeaderId.ContentTransferEncoding));
                message.Body = decrypted;
                FromMime(message);
            }
        }

        /// <summary>
        /// Valid when every signature verifies and was made by a certificate of the certificate finder.
        /// </summary>
        public SignatureValidationResult ValidateSignature(bool checkCertificates, ValidationOptions options)
        {
            using (var context = CreateContext(false))
            {
                DigitalSignatureCollection signatures;
                var signed = loaded.Body as MultipartSigned;
                if (signed != null)
                    signatures = signed.Verify(context);
                else
                {
                    MimeEntity entity;
                    signatures = ((ApplicationPkcs7Mime)loaded.Body).Verify(context, out entity);
                }

                var thumbprints = CertificateFinder == null ? new HashSet<string>()
                    : new HashSet<string>(CertificateFinder.Certificates.Select(c => c.X509.Thumbprint), StringComparer.OrdinalIgnoreCase);
                bool valid = signatures.Count > 0;
                foreach (var signature in signatures)
                {
                    try
                    {
                        valid &= signature.Verify(true);
                    }
                    catch (DigitalSignatureVerifyException)
                    {
                        valid = false;
                    }
                    var signer = signature.SignerCertificate as SecureMimeDigitalCertificate;
                    if (checkCertificates && (signer == null || !thumbprints.Contains(signer.Fingerprint)))
                        valid = false;
                }
                return new SignatureValidationResult(valid);
            }
        }

        private TemporarySecureMimeContext CreateContext(bool withPrivateKeys)
        {
            var context = new TemporarySecureMimeContext();
            if (CertificateFinder != null)
            {
                foreach (var certificate in CertificateFinder.Certificates)
                {
                    if (withPrivateKeys && certificate.X509.HasPrivateKey)
                    {
                        const string password = "stand-in";
                        using (var pfx = new MemoryStream(certificate.X509.Export(X509ContentType.Pfx, password)))
                            context.Import(pfx, password);
                    }
                    else
                        context.Import(certificate.X509);
                }
            }
            return context;
        }

        public void Dispose()
        {
        }
    }
}
