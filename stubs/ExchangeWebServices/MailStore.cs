// Stand-in's mailbox store: <root>/<mailbox>/<folder>/.../<name>.eml (",S" before ".eml" marks a read message); ids are paths under the root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.WebServices.Data
{
    internal sealed class MailStore
    {
        private const string MessageExtension = ".eml";
        private const string ReadMark = ",S";

        private readonly ExchangeService service;

        public MailStore(ExchangeService service)
        {
            this.service = service;
            Root = GetRoot(service.Url);
        }

        public string Root { get; }

        /// <summary>The mailbox the service works on: the impersonated user's, else the signed-in user's.</summary>
        public string DefaultMailbox
        {
            get
            {
                if (service.ImpersonatedUserId != null)
                {
                    return service.ImpersonatedUserId.Id;
                }
                NetworkCredential credentials = (service.Credentials as WebCredentials)?.Credentials;
                if (credentials == null || string.IsNullOrEmpty(credentials.UserName))
                {
                    throw new ServiceRequestException("The request failed. The remote server returned an error: (401) Unauthorized.");
                }
                return credentials.UserName;
            }
        }

        public string MailboxPath(string mailbox)
        {
            string path = Path.Combine(Root, mailbox);
            if (!Directory.Exists(path))
            {
                throw new ServiceResponseException("The SMTP address has no mailbox associated with it: '" + mailbox + "'.");
            }
            return path;
        }

        public string FolderPath(FolderId id)
        {
            string path;
            if (id.UniqueId != null)
            {
                path = FromId(id.UniqueId);
            }
            else
            {
                path = MailboxPath(id.Mailbox != null ? id.Mailbox.Address : DefaultMailbox);
                if (id.FolderName != WellKnownFolderName.MsgFolderRoot)
                {
                    path = Path.Combine(path, WellKnownDisplayName(id.FolderName.Value));
                    Directory.CreateDirectory(path);
                }
            }
            if (!Directory.Exists(path))
            {
                throw new ServiceResponseException("The specified folder could not be found in the store.");
            }
            return path;
        }

        public string ItemPath(ItemId id)
        {
            string basePath = FromId(id.UniqueId);
            foreach (string candidate in new[] { basePath + MessageExtension, basePath + ReadMark + MessageExtension })
            {
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new ServiceResponseException("The specified object was not found in the store.");
        }

        /// <summary>The mailbox root directory of a stored folder or message.</summary>
        public string MailboxOf(string path)
        {
            string relative = ToId(path);
            int slash = relative.IndexOf('/');
            return Path.Combine(Root, slash < 0 ? relative : relative.Substring(0, slash));
        }

        public string ToId(string path)
        {
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            string relative = full.Length > Root.Length ? full.Substring(Root.Length + 1) : string.Empty;
            return relative.Replace(Path.DirectorySeparatorChar, '/');
        }

        public string ItemIdOf(string file)
        {
            return ToId(Path.Combine(Path.GetDirectoryName(file), BaseName(file)));
        }

        public IEnumerable<EmailMessage> ListMessages(string folder)
        {
            return Directory.GetFiles(folder, "*" + MessageExtension).Select(f => EmailMessage.FromFile(service, this, f));
        }

        public static string WellKnownDisplayName(WellKnownFolderName name)
        {
            switch (name)
            {
                case WellKnownFolderName.DeletedItems: return "Deleted Items";
                case WellKnownFolderName.SentItems: return "Sent Items";
                default: return name.ToString();
            }
        }

        public static bool IsReadFile(string file)
        {
            return Path.GetFileNameWithoutExtension(file).EndsWith(ReadMark, StringComparison.Ordinal);
        }

        public static string FileName(string baseName, bool isRead)
        {
            return baseName + (isRead ? ReadMark : string.Empty) + MessageExtension;
        }

        public static string NewMessagePath(string folder, bool isRead)
        {
            return Path.Combine(folder, FileName(Guid.NewGuid().ToString("N"), isRead));
        }

        public static string BaseName(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            return name.EndsWith(ReadMark, StringComparison.Ordinal) ? name.Substring(0, name.Length - ReadMark.Length) : name;
        }

        /// <summary>A folder or message path that is free in its parent (name, name (2), ...).</summary>
        public static string FreePath(string parent, string name)
        {
            string path = Path.Combine(parent, name);
            for (int n = 2; Directory.Exists(path) || File.Exists(path); n++)
            {
                path = Path.Combine(parent, name + " (" + n + ")");
            }
            return path;
        }

        /// <summary>The query string's words (AQS: "word", "property:word", "property:\"some words\"") must all be found, without regard to case.</summary>
        public static bool Matches(EmailMessage message, string queryString)
        {
            if (string.IsNullOrWhiteSpace(queryString))
            {
                return true;
            }
            foreach (Match term in Regex.Matches(queryString, "(?:(\\w+):)?(\"[^\"]*\"|\\S+)"))
            {
                string property = term.Groups[1].Value.ToLowerInvariant();
                string word = term.Groups[2].Value.Trim('"');
                IEnumerable<string> texts;
                switch (property)
                {
                    case "subject": texts = new[] { message.Subject }; break;
                    case "from": texts = new[] { message.From?.ToString() }; break;
                    case "to": texts = message.ToRecipients.Select(a => a.ToString()); break;
                    case "cc": texts = message.CcRecipients.Select(a => a.ToString()); break;
                    case "body": texts = new[] { message.Body.Text }; break;
                    default: texts = new[] { message.Subject, message.Body.Text, message.From?.ToString() }.Concat(message.ToRecipients.Select(a => a.ToString())); break;
                }
                if (!texts.Any(t => t != null && t.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return false;
                }
            }
            return true;
        }

        private string FromId(string uniqueId)
        {
            return Path.Combine(Root, uniqueId.Replace('/', Path.DirectorySeparatorChar));
        }

        private static string GetRoot(Uri url)
        {
            if (url == null)
            {
                throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
            }
            string path;
            if (url.IsFile)
            {
                path = url.LocalPath;
            }
            else if (url.IsLoopback)
            {
                path = Uri.UnescapeDataString(url.AbsolutePath);
            }
            else
            {
                throw new ServiceRequestException("The request failed. The remote name could not be resolved: '" + url.Host + "'");
            }
            if (!Directory.Exists(path))
            {
                throw new ServiceRequestException("The request failed. The remote server returned an error: (404) Not Found.");
            }
            return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
        }
    }
}
