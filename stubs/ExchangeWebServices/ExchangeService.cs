// Stand-in for the EWS managed API's ExchangeService: settings, credentials and the folder/item calls, served by MailStore on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010
    }

    public enum ConnectingIdType
    {
        PrincipalName,
        SID,
        SmtpAddress
    }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public abstract class ExchangeCredentials
    {
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(string username, string password, string domain)
        {
            Credentials = new NetworkCredential(username, password, domain);
        }

        public NetworkCredential Credentials { get; }
    }

    public sealed class ImpersonatedUserId
    {
        public ImpersonatedUserId(ConnectingIdType idType, string id)
        {
            IdType = idType;
            Id = id;
        }

        public ConnectingIdType IdType { get; }

        public string Id { get; }
    }

    public class ServiceLocalException : Exception
    {
        public ServiceLocalException(string message) : base(message) { }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message) { }
    }

    public class ServiceResponseException : Exception
    {
        public ServiceResponseException(string message) : base(message) { }
    }

    /// <summary>Settings every service has; the version and the HTTP headers are private fields (callers set them by reflection).</summary>
    public abstract class ExchangeServiceBase
    {
        private ExchangeVersion requestedServerVersion = ExchangeVersion.Exchange2010;
        private IDictionary<string, string> httpHeaders = new Dictionary<string, string>();

        public ExchangeVersion RequestedServerVersion
        {
            get { return requestedServerVersion; }
        }

        public IDictionary<string, string> HttpHeaders
        {
            get { return httpHeaders; }
        }

        public bool AcceptGzipEncoding { get; set; }

        public string UserAgent { get; set; }

        public int Timeout { get; set; } = 100000;

        public bool PreAuthenticate { get; set; }

        public IWebProxy WebProxy { get; set; }

        public ExchangeCredentials Credentials { get; set; }
    }

    public sealed class ExchangeService : ExchangeServiceBase
    {
        public ExchangeService()
        {
        }

        /// <summary>The service's endpoint: file://, or http(s):// on this machine (its path is the store's directory).</summary>
        public Uri Url { get; set; }

        public ImpersonatedUserId ImpersonatedUserId { get; set; }

        /// <summary>No Autodiscover service answers here: the lookup fails as it does when none can be reached.</summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            throw new Autodiscover.AutodiscoverLocalException("The Autodiscover service couldn't be located for '" + emailAddress + "'.");
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, string queryString, ItemView view)
        {
            var store = new MailStore(this);
            string folder = store.FolderPath(parentFolderId);
            var items = store.ListMessages(folder)
                .Where(m => MailStore.Matches(m, queryString))
                .OrderByDescending(m => m.DateTimeReceived)
                .Cast<Item>()
                .ToList();
            return new FindItemsResults<Item>(Page(items, view.PageSize, view.Offset, out bool more), more, view.Offset);
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            var store = new MailStore(this);
            string folder = store.FolderPath(parentFolderId);
            var folders = Directory.GetDirectories(folder)
                .OrderBy(d => d, StringComparer.Ordinal)
                .Select(d => Folder.FromPath(this, store, d))
                .ToList();
            return new FindFoldersResults(Page(folders, view.PageSize, view.Offset, out bool more), more, view.Offset);
        }

        public void CopyItems(IEnumerable<ItemId> itemIds, FolderId destinationFolderId)
        {
            var store = new MailStore(this);
            string destination = store.FolderPath(destinationFolderId);
            foreach (ItemId id in itemIds)
            {
                string source = store.ItemPath(id);
                File.Copy(source, MailStore.NewMessagePath(destination, MailStore.IsReadFile(source)));
            }
        }

        public void MoveItems(IEnumerable<ItemId> itemIds, FolderId destinationFolderId)
        {
            var store = new MailStore(this);
            string destination = store.FolderPath(destinationFolderId);
            foreach (ItemId id in itemIds)
            {
                string source = store.ItemPath(id);
                File.Move(source, MailStore.NewMessagePath(destination, MailStore.IsReadFile(source)));
            }
        }

        private static List<T> Page<T>(List<T> all, int pageSize, int offset, out bool moreAvailable)
        {
            List<T> page = all.Skip(offset).Take(pageSize).ToList();
            moreAvailable = offset + page.Count < all.Count;
            return page;
        }
    }
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public class AutodiscoverLocalException : Exception
    {
        public AutodiscoverLocalException(string message) : base(message) { }
    }
}
