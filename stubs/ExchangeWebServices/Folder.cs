// Stand-in for the EWS managed API's folders, ids, views and search results (a folder is a directory of the mailbox store).
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox,
        SentItems,
        DeletedItems
    }

    public enum DeleteMode
    {
        HardDelete,
        SoftDelete,
        MoveToDeletedItems
    }

    public sealed class Mailbox
    {
        public Mailbox(string smtpAddress)
        {
            Address = smtpAddress;
        }

        public string Address { get; }
    }

    public sealed class FolderId
    {
        public FolderId(WellKnownFolderName folderName)
        {
            FolderName = folderName;
        }

        public FolderId(WellKnownFolderName folderName, Mailbox mailbox)
        {
            FolderName = folderName;
            Mailbox = mailbox;
        }

        public FolderId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; }

        public WellKnownFolderName? FolderName { get; }

        public Mailbox Mailbox { get; }
    }

    public sealed class ItemId
    {
        public ItemId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; }
    }

    public sealed class FolderView
    {
        public FolderView(int pageSize, int offset)
        {
            PageSize = pageSize;
            Offset = offset;
        }

        public int PageSize { get; }

        public int Offset { get; }
    }

    public sealed class ItemView
    {
        public ItemView(int pageSize, int offset)
        {
            PageSize = pageSize;
            Offset = offset;
        }

        public int PageSize { get; }

        public int Offset { get; }
    }

    public sealed class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(List<TItem> items, bool moreAvailable, int offset)
        {
            Items = items;
            MoreAvailable = moreAvailable;
            NextPageOffset = moreAvailable ? offset + items.Count : (int?)null;
        }

        public List<TItem> Items { get; }

        public bool MoreAvailable { get; }

        public int? NextPageOffset { get; }

        public IEnumerator<TItem> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(List<Folder> folders, bool moreAvailable, int offset)
        {
            Folders = folders;
            MoreAvailable = moreAvailable;
            NextPageOffset = moreAvailable ? offset + folders.Count : (int?)null;
        }

        public List<Folder> Folders { get; }

        public bool MoreAvailable { get; }

        public int? NextPageOffset { get; }

        public IEnumerator<Folder> GetEnumerator() => Folders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Folder
    {
        private readonly ExchangeService service;

        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        public string DisplayName { get; set; }

        public FolderId Id { get; private set; }

        public FolderId ParentFolderId { get; private set; }

        public static Folder Bind(ExchangeService service, FolderId id)
        {
            var store = new MailStore(service);
            return FromPath(service, store, store.FolderPath(id));
        }

        /// <summary>Creates the folder under the parent; a sibling of the same name is an error, as on the server.</summary>
        public void Save(FolderId parentFolderId)
        {
            var store = new MailStore(service);
            string path = Path.Combine(store.FolderPath(parentFolderId), DisplayName);
            if (Directory.Exists(path))
            {
                throw new ServiceResponseException("A folder with the specified name already exists.");
            }
            Directory.CreateDirectory(path);
            Id = new FolderId(store.ToId(path));
            ParentFolderId = new FolderId(store.ToId(Path.GetDirectoryName(path)));
        }

        /// <summary>HardDelete removes the folder with its contents; otherwise it is moved into the mailbox's Deleted Items.</summary>
        public void Delete(DeleteMode deleteMode)
        {
            var store = new MailStore(service);
            string path = store.FolderPath(Id);
            if (deleteMode == DeleteMode.HardDelete)
            {
                Directory.Delete(path, true);
            }
            else
            {
                string deletedItems = Path.Combine(store.MailboxOf(path), MailStore.WellKnownDisplayName(WellKnownFolderName.DeletedItems));
                Directory.CreateDirectory(deletedItems);
                Directory.Move(path, MailStore.FreePath(deletedItems, Path.GetFileName(path)));
            }
        }

        internal static Folder FromPath(ExchangeService service, MailStore store, string path)
        {
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            bool mailboxRoot = store.MailboxOf(full) == full;
            return new Folder(service)
            {
                DisplayName = Path.GetFileName(full),
                Id = new FolderId(store.ToId(full)),
                ParentFolderId = new FolderId(store.ToId(mailboxRoot ? full : Path.GetDirectoryName(full)))
            };
        }
    }
}
