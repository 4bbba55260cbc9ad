// Stand-in for the EWS managed API's items and e-mail messages: a stored .eml file read with MimeKit; sending delivers within the store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ConflictResolutionMode
    {
        NeverOverwrite,
        AutoResolve,
        AlwaysOverwrite
    }

    public enum MapiPropertyType
    {
        Integer,
        String,
        Boolean
    }

    public enum BodyType
    {
        HTML,
        Text
    }

    public sealed class ExtendedPropertyDefinition
    {
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            Tag = tag;
            MapiType = mapiType;
        }

        public int Tag { get; }

        public MapiPropertyType MapiType { get; }
    }

    public sealed class MimeContent
    {
        public MimeContent(string characterSet, byte[] content)
        {
            CharacterSet = characterSet;
            Content = content;
        }

        public string CharacterSet { get; }

        public byte[] Content { get; }
    }

    public sealed class MessageBody
    {
        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        public BodyType BodyType { get; }

        public string Text { get; }
    }

    public sealed class EmailAddress
    {
        public EmailAddress(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; }

        public string Address { get; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Address : Name + " <" + Address + ">";
        }
    }

    public sealed class EmailAddressCollection : IEnumerable<EmailAddress>
    {
        private readonly List<EmailAddress> addresses;

        internal EmailAddressCollection(IEnumerable<EmailAddress> addresses)
        {
            this.addresses = addresses.ToList();
        }

        public int Count => addresses.Count;

        public EmailAddress this[int index] => addresses[index];

        public IEnumerator<EmailAddress> GetEnumerator() => addresses.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class InternetMessageHeader
    {
        public InternetMessageHeader(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }

    public sealed class InternetMessageHeaderCollection : IEnumerable<InternetMessageHeader>
    {
        private readonly List<InternetMessageHeader> headers;

        internal InternetMessageHeaderCollection(IEnumerable<InternetMessageHeader> headers)
        {
            this.headers = headers.ToList();
        }

        public int Count => headers.Count;

        public IEnumerator<InternetMessageHeader> GetEnumerator() => headers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Item
    {
        private const int MessageFlagsTag = 0x0E07;
        private const int MessageFlagRead = 0x0001;

        private readonly Dictionary<int, object> extendedProperties = new Dictionary<int, object>();

        internal Item(ExchangeService service)
        {
            Service = service;
        }

        public ExchangeService Service { get; }

        public ItemId Id { get; internal set; }

        public FolderId ParentFolderId { get; internal set; }

        public string Subject { get; internal set; }

        public MessageBody Body { get; internal set; } = new MessageBody(BodyType.Text, string.Empty);

        public MimeContent MimeContent { get; set; }

        public DateTime DateTimeSent { get; internal set; }

        public DateTime DateTimeReceived { get; internal set; }

        public int Size { get; internal set; }

        public bool HasAttachments { get; internal set; }

        public InternetMessageHeaderCollection InternetMessageHeaders { get; internal set; }

        /// <summary>Kept with the item; PR_MESSAGE_FLAGS (0x0E07) with the read flag marks the saved message read.</summary>
        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value)
        {
            extendedProperties[extendedPropertyDefinition.Tag] = value;
        }

        internal bool FlaggedRead
        {
            get
            {
                return extendedProperties.TryGetValue(MessageFlagsTag, out object flags)
                    && (Convert.ToInt32(flags) & MessageFlagRead) != 0;
            }
        }

        /// <summary>HardDelete removes the message; otherwise it is moved into its mailbox's Deleted Items.</summary>
        public void Delete(DeleteMode deleteMode)
        {
            var store = new MailStore(Service);
            string path = store.ItemPath(Id);
            if (deleteMode == DeleteMode.HardDelete)
            {
                File.Delete(path);
            }
            else
            {
                string deletedItems = Path.Combine(store.MailboxOf(path), MailStore.WellKnownDisplayName(WellKnownFolderName.DeletedItems));
                Directory.CreateDirectory(deletedItems);
                File.Move(path, MailStore.NewMessagePath(deletedItems, MailStore.IsReadFile(path)));
            }
        }
    }

    public class EmailMessage : Item
    {
        public EmailMessage(ExchangeService service)
            : base(service)
        {
        }

        public EmailAddress From { get; internal set; }

        public EmailAddressCollection ToRecipients { get; internal set; } = new EmailAddressCollection(new EmailAddress[0]);

        public EmailAddressCollection CcRecipients { get; internal set; } = new EmailAddressCollection(new EmailAddress[0]);

        public EmailAddressCollection ReplyTo { get; internal set; } = new EmailAddressCollection(new EmailAddress[0]);

        public bool IsRead { get; set; }

        public static EmailMessage Bind(ExchangeService service, ItemId id)
        {
            var store = new MailStore(service);
            return FromFile(service, store, store.ItemPath(id));
        }

        /// <summary>The store is local: every property is loaded, whatever the property set names.</summary>
        public static EmailMessage Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return Bind(service, id);
        }

        /// <summary>Saves the read state (the only property a bound message changes here).</summary>
        public void Update(ConflictResolutionMode conflictResolutionMode)
        {
            var store = new MailStore(Service);
            string path = store.ItemPath(Id);
            string updated = Path.Combine(Path.GetDirectoryName(path), MailStore.FileName(MailStore.BaseName(path), IsRead));
            if (updated != path)
            {
                File.Move(path, updated);
            }
        }

        /// <summary>Saves the message in the sender's Sent Items and delivers it to the Inbox of each recipient (To, Cc, Bcc)
        /// that has a mailbox in this store; the store reaches no other mail system.</summary>
        public void SendAndSaveCopy()
        {
            if (MimeContent == null)
            {
                throw new ServiceLocalException("The message has no content to send.");
            }
            var store = new MailStore(Service);
            string sentItems = store.FolderPath(new FolderId(WellKnownFolderName.SentItems));
            File.WriteAllBytes(MailStore.NewMessagePath(sentItems, IsRead || FlaggedRead), MimeContent.Content);

            MimeMessage message = MimeMessage.Load(new MemoryStream(MimeContent.Content));
            IEnumerable<string> recipients = message.To.Mailboxes.Concat(message.Cc.Mailboxes).Concat(message.Bcc.Mailboxes)
                .Select(m => m.Address)
                .Distinct(StringComparer.OrdinalIgnoreCase);
            foreach (string recipient in recipients)
            {
                string mailbox = Path.Combine(store.Root, recipient);
                if (Directory.Exists(mailbox))
                {
                    string inbox = Path.Combine(mailbox, MailStore.WellKnownDisplayName(WellKnownFolderName.Inbox));
                    Directory.CreateDirectory(inbox);
                    File.WriteAllBytes(MailStore.NewMessagePath(inbox, false), MimeContent.Content);
                }
            }
        }

        internal static EmailMessage FromFile(ExchangeService service, MailStore store, string file)
        {
            byte[] content = File.ReadAllBytes(file);
            MimeMessage message = MimeMessage.Load(new MemoryStream(content));
            DateTime received = File.GetLastWriteTime(file);
            string html = message.HtmlBody;
            return new EmailMessage(service)
            {
                Id = new ItemId(store.ItemIdOf(file)),
                ParentFolderId = new FolderId(store.ToId(Path.GetDirectoryName(file))),
                Subject = message.Subject,
                Body = html != null ? new MessageBody(BodyType.HTML, html) : new MessageBody(BodyType.Text, message.TextBody ?? string.Empty),
                MimeContent = new MimeContent("UTF-8", content),
                DateTimeSent = message.Date == DateTimeOffset.MinValue ? received : message.Date.LocalDateTime,
                DateTimeReceived = received,
                Size = content.Length,
                HasAttachments = message.Attachments.Any(),
                InternetMessageHeaders = new InternetMessageHeaderCollection(message.Headers.Select(h => new InternetMessageHeader(h.Field, h.Value))),
                From = message.From.Mailboxes.Select(Address).FirstOrDefault(),
                ToRecipients = new EmailAddressCollection(message.To.Mailboxes.Select(Address)),
                CcRecipients = new EmailAddressCollection(message.Cc.Mailboxes.Select(Address)),
                ReplyTo = new EmailAddressCollection(message.ReplyTo.Mailboxes.Select(Address)),
                IsRead = MailStore.IsReadFile(file)
            };
        }

        private static EmailAddress Address(MailboxAddress mailbox)
        {
            return new EmailAddress(mailbox.Name, mailbox.Address);
        }
    }
}
