// Stand-in for Rebex.Net.Imap: hands on to MailKit's ImapClient (one selected folder, messages by unique id).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MimeKit;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.Mail
{
    public class MailDateTime
    {
        internal MailDateTime(DateTimeOffset value)
        {
            Value = value;
        }

        internal DateTimeOffset Value { get; }

        public DateTime LocalTime => Value.LocalDateTime;

        public DateTime UniversalTime => Value.UtcDateTime;

        public override string ToString() => LocalTime.ToString();
    }
}

namespace Rebex.Net
{
    public enum ImapAuthentication
    {
        Auto,
        ClearText,
        Plain,
        Login,
        CramMD5,
        DigestMD5,
        Ntlm,
        GssApi,
        External,
        OAuth20
    }

    [Flags]
    public enum ImapListFields
    {
        UniqueId = 1,
        Length = 2,
        Envelope = 4,
        FullHeaders = 8,
        Body = 16
    }

    public enum ImapFlagAction
    {
        Add,
        Remove,
        Replace
    }

    [Flags]
    public enum ImapMessageFlags
    {
        None = 0,
        Seen = 1,
        Answered = 2,
        Flagged = 4,
        Deleted = 8,
        Draft = 16
    }

    public enum ImapMessageInfoComparerType
    {
        Date,
        Length,
        UniqueId
    }

    public class ImapSettings : SslSettings
    {
    }

    /// <summary>A set of message unique ids ("validity-uid").</summary>
    public class ImapMessageSet : List<string>
    {
        public static string BuildUniqueId(long validityId, long messageId) => validityId + "-" + messageId;

        internal static UniqueId ToUid(string uniqueId)
        {
            var text = uniqueId.Substring(uniqueId.LastIndexOf('-') + 1);
            return new UniqueId(uint.Parse(text));
        }
    }

    public class ImapFolder
    {
        internal ImapFolder(IMailFolder folder)
        {
            Name = folder.FullName;
            ValidityId = folder.UidValidity;
        }

        public string Name { get; }
        public long ValidityId { get; }
    }

    public class ImapFolderCollection : List<ImapFolder>
    {
    }

    public class ImapMessageInfo
    {
        internal ImapMessageInfo(string uniqueId, long length, DateTimeOffset received, MimeMessage message)
        {
            UniqueId = uniqueId;
            Length = length;
            ReceivedDate = new MailDateTime(received);
            if (message != null)
            {
                var mail = new MailMessage(message);
                Date = new MailDateTime(message.Date);
                From = mail.From;
                To = mail.To;
                CC = mail.CC;
                ReplyTo = (MailAddressCollection)message.ReplyTo.ToString();
                Subject = mail.Subject;
                BodyText = mail.BodyText;
                BodyHtml = mail.BodyHtml;
                HasAttachment = mail.Attachments.Count > 0;
                HasResources = mail.Resources.Count > 0;
                foreach (var header in message.Headers)
                    Headers.Add(header.Field, header.Value);
            }
            else
                Date = ReceivedDate;
        }

        public string UniqueId { get; }
        public long Length { get; }
        public MailDateTime Date { get; }
        public MailDateTime ReceivedDate { get; }
        public MailAddressCollection From { get; } = new MailAddressCollection();
        public MailAddressCollection To { get; } = new MailAddressCollection();
        public MailAddressCollection CC { get; } = new MailAddressCollection();
        public MailAddressCollection ReplyTo { get; } = new MailAddressCollection();
        public string Subject { get; }
        public string BodyText { get; }
        public string BodyHtml { get; }
        public bool HasAttachment { get; }
        public bool HasResources { get; }
        public MimeHeaderCollection Headers { get; } = new MimeHeaderCollection();
    }

    public class ImapMessageCollection : List<ImapMessageInfo>
    {
    }

    public class ImapMessageInfoComparer : IComparer<ImapMessageInfo>
    {
        private readonly ImapMessageInfoComparerType type;

        public ImapMessageInfoComparer(ImapMessageInfoComparerType type)
        {
            this.type = type;
        }

        public int Compare(ImapMessageInfo x, ImapMessageInfo y)
        {
            switch (type)
            {
                case ImapMessageInfoComparerType.Length: return x.Length.CompareTo(y.Length);
                case ImapMessageInfoComparerType.UniqueId: return string.CompareOrdinal(x.UniqueId, y.UniqueId);
                default: return x.Date.Value.CompareTo(y.Date.Value);
            }
        }
    }

    public class ImapResponseLine
    {
        public string Code { get; internal set; }
        public string Parameters { get; internal set; }
    }

    public class ImapResponse
    {
        public ImapResponseLine[] GetLines() => new ImapResponseLine[0];
    }

    public class Imap : MailClientBase<ImapClient>
    {
        private IMailFolder folder;

        public ImapSettings Settings { get; } = new ImapSettings();

        protected override ImapClient Create(IProtocolLogger logger) => new ImapClient(logger);

        protected override SslSettings GetSettings() => Settings;

        public void Login(string userName, string password, ImapAuthentication method)
        {
            Login(userName, password, method.ToString());
        }

        public void Login(string oauthInitialResponse, ImapAuthentication method)
        {
            LoginOAuth(oauthInitialResponse);
        }

        public void Login(ImapAuthentication method)
        {
            LoginCurrentUser();
        }

        public ImapFolder CurrentFolder => folder == null ? null : new ImapFolder(folder);

        public void SelectFolder(string name)
        {
            folder = Client.GetFolder(name);
            folder.Open(FolderAccess.ReadWrite);
        }

        /// <summary>Raw IMAP commands are not available through MailKit.</summary>
        public void SendCommand(string command, params object[] args)
        {
            throw new NotSupportedException("Raw IMAP commands are not supported by the stand-in.");
        }

        public ImapResponse ReadResponse() => new ImapResponse();

        private string Id(UniqueId uid) => ImapMessageSet.BuildUniqueId(folder.UidValidity, uid.Id);

        public ImapMessageCollection GetMessageList()
        {
            return List(folder.Search(SearchQuery.All));
        }

        public ImapMessageCollection GetMessageList(ImapMessageSet set)
        {
            return List(set.Select(ImapMessageSet.ToUid).ToList());
        }

        private ImapMessageCollection List(IList<UniqueId> uids)
        {
            var list = new ImapMessageCollection();
            if (uids.Count == 0)
                return list;
            foreach (var summary in folder.Fetch(uids, MessageSummaryItems.UniqueId | MessageSummaryItems.Size | MessageSummaryItems.InternalDate))
                list.Add(new ImapMessageInfo(Id(summary.UniqueId), summary.Size ?? 0, summary.InternalDate ?? DateTimeOffset.MinValue, null));
            return list;
        }

        public ImapMessageInfo GetMessageInfo(string uniqueId, ImapListFields fields)
        {
            var uid = ImapMessageSet.ToUid(uniqueId);
            var summary = folder.Fetch(new[] { uid }, MessageSummaryItems.Size | MessageSummaryItems.InternalDate).FirstOrDefault();
            return new ImapMessageInfo(uniqueId, summary?.Size ?? 0, summary?.InternalDate ?? DateTimeOffset.MinValue, folder.GetMessage(uid));
        }

        public MailMessage GetMailMessage(string uniqueId)
        {
            return new MailMessage(folder.GetMessage(ImapMessageSet.ToUid(uniqueId)));
        }

        public void GetMessage(string uniqueId, string path)
        {
            using (var stream = File.Create(path))
                GetMessage(uniqueId, stream);
        }

        public void GetMessage(string uniqueId, Stream output)
        {
            folder.GetMessage(ImapMessageSet.ToUid(uniqueId)).WriteTo(output);
        }

        /// <summary>Marks the message deleted; Purge removes it.</summary>
        public void DeleteMessage(string uniqueId)
        {
            folder.AddFlags(ImapMessageSet.ToUid(uniqueId), MessageFlags.Deleted, true);
        }

        public void DeleteMessage(ImapMessageSet set)
        {
            folder.AddFlags(set.Select(ImapMessageSet.ToUid).ToList(), MessageFlags.Deleted, true);
        }

        public void Purge()
        {
            folder.Expunge();
        }

        public void Purge(ImapMessageSet set)
        {
            folder.Expunge(set.Select(ImapMessageSet.ToUid).ToList());
        }

        public void CopyMessage(string uniqueId, string targetFolder)
        {
            folder.CopyTo(ImapMessageSet.ToUid(uniqueId), Client.GetFolder(targetFolder));
        }

        public void CreateFolder(string path)
        {
            int at = path.LastIndexOf(Client.PersonalNamespaces[0].DirectorySeparator);
            var parent = at < 0 ? Client.GetFolder(Client.PersonalNamespaces[0]) : Client.GetFolder(path.Substring(0, at));
            parent.Create(at < 0 ? path : path.Substring(at + 1), true);
        }

        public void DeleteFolder(string path)
        {
            Client.GetFolder(path).Delete();
        }

        public ImapFolderCollection GetFolderList(string root)
        {
            var parent = string.IsNullOrEmpty(root) ? Client.GetFolder(Client.PersonalNamespaces[0]) : Client.GetFolder(root);
            var list = new ImapFolderCollection();
            foreach (var sub in parent.GetSubfolders(false))
                list.Add(new ImapFolder(sub));
            return list;
        }

        public void SetMessageFlags(string uniqueId, ImapFlagAction action, ImapMessageFlags flags)
        {
            var uid = ImapMessageSet.ToUid(uniqueId);
            var mailKitFlags = (MessageFlags)0;
            if ((flags & ImapMessageFlags.Seen) != 0) mailKitFlags |= MessageFlags.Seen;
            if ((flags & ImapMessageFlags.Answered) != 0) mailKitFlags |= MessageFlags.Answered;
            if ((flags & ImapMessageFlags.Flagged) != 0) mailKitFlags |= MessageFlags.Flagged;
            if ((flags & ImapMessageFlags.Deleted) != 0) mailKitFlags |= MessageFlags.Deleted;
            if ((flags & ImapMessageFlags.Draft) != 0) mailKitFlags |= MessageFlags.Draft;
            switch (action)
            {
                case ImapFlagAction.Add: folder.AddFlags(uid, mailKitFlags, true); break;
                case ImapFlagAction.Remove: folder.RemoveFlags(uid, mailKitFlags, true); break;
                default: folder.SetFlags(uid, mailKitFlags, true); break;
            }
        }
    }
}
