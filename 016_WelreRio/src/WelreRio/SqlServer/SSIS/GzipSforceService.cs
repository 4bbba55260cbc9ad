/*
 * Exposes Salesforce Content through the IFtpClient file operations. The first path segment names
 * a ContentWorkspace library, further segments name nested ContentFolder records, and files are
 * ContentDocuments reached through ContentFolderItem rows. Most operations resolve a path by
 * querying the library by name, then walking one ContentFolder per segment by
 * ParentContentFolderId; write operations create missing levels. Every SOQL call goes through the
 * retrying query, create, update and delete wrappers, and uploads go through CreateContentVersion.
 * Listings build FileInfo entries and keep those that pass the wildcard match and an optional Flee
 * filter expression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Web.Services.Protocols;
using System.Xml;
using System.Linq;
using System.IO;

using WelreRio.Sforce.Service;
using Ciloci.Flee;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed partial class GzipSforceService : SforceService, IFtpClient
	{
		/// <summary>
		/// Lets the SOAP client accept compressed responses, alongside the gzip request wrapper.
		/// </summary>
		public GzipSforceService()
		{
			this.EnableDecompression = true;
		}

		/// <summary>
		/// For "Lib/A/B" it ensures the library Lib, then A under it, then B under A. After each
		/// create the record is queried again to learn its Id, read as the first field element of
		/// the first record. An empty path or "/" is rejected.
		/// </summary>
		public void CreateDirectory(string path)
		{
			if (path.Length == 0 || path == Path.AltDirectorySeparatorChar.ToString())
				throw new Exception(Res.Connections.SforceFolderMustStartLibrary);

			string[] folders = path.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			XmlDocument doc = new XmlDocument();
			QueryResult qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			if (qr.records == null)
			{
				sObject library = new sObject();
				library.type = "ContentWorkspace";
				XmlElement nameElement = doc.CreateElement("Name");
				nameElement.InnerText = folders[0];
				library.Any = new XmlElement[] { nameElement };
				create(new sObject[] { library });
				qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			}
			// Direct children of the library are looked up with the library's own Id as their
			// parent.
			string parentId = qr.records[0].Any[0].InnerText;
			for (int fi = 1; fi < folders.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", parentId, SoqlEscape(folders[fi])));
				if (fqr.records == null)
				{
					sObject folder = new sObject();
					folder.type = "ContentFolder";
					XmlElement fNameElement = doc.CreateElement("Name");
					fNameElement.InnerText = folders[fi];
					XmlElement pidElement = doc.CreateElement("ParentContentFolderId");
					pidElement.InnerText = parentId;
					folder.Any = new XmlElement[] { fNameElement, pidElement };
					create(new sObject[] { folder });
					fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", parentId, SoqlEscape(folders[fi])));
				}
				parentId = fqr.records[0].Any[0].InnerText;
			}
		}

		/// <summary>
		/// A single segment deletes the library itself. A longer path walks down from the library's
		/// ParentContentFolderId and deletes only the last folder. Deleted records are purged from
		/// the recycle bin, and a failed delete throws its first error message.
		/// </summary>
		public void DeleteDirectory(string path)
		{
			if (path.Length == 0 || path == Path.AltDirectorySeparatorChar.ToString())
				throw new Exception(Res.Connections.SforceFolderMustStartLibrary);

			string[] folders = path.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			QueryResult qr = query(string.Format("SELECT Id, Name, ParentContentFolderId FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			if (qr.records == null)
				throw new Exception(Res.Connections.SforceNotExistingLibrary);

			Dictionary<string, string> folderInfo = new Dictionary<string, string>();
			foreach (XmlElement element in qr.records[0].Any)
				folderInfo[element.LocalName] = element.InnerText;

			string parentId = folderInfo["ParentContentFolderId"];

			if (folders.Length == 1)
			{
				string[] ids = new string[] { folderInfo["Id"] };
				DeleteResult dr = delete(ids)[0];
				if (dr.errors != null && dr.errors.Length > 0)
					throw new Exception(dr.errors[0].message);
				emptyRecycleBin(ids);
				return;
			}

			for (int fi = 1; fi < folders.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id, Name, ParentContentFolderId FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", parentId, SoqlEscape(folders[fi])));
				if (fqr.records == null)
					throw new Exception(Res.Connections.SforceNotExistingFolder);

				parentId = fqr.records[0].Any[0].InnerText;
			}

			string[] rids = new string[] { parentId };
			DeleteResult rdr = delete(rids)[0];
			if (rdr.errors != null && rdr.errors.Length > 0)
				throw new Exception(rdr.errors[0].message);
			emptyRecycleBin(rids);
		}

		/// <summary>
		/// Finds the document Id by listing the parent directory and comparing names exactly; an
		/// absent file returns silently. The listing's Id is a ContentDocument Id, which is deleted
		/// and then purged from the recycle bin.
		/// </summary>
		public void DeleteFile(string path)
		{
			string directory = AltDirectoryPath(Path.GetDirectoryName(path));
			IFileInfo[] files = GetListing(directory, false, true /* just files */);
			string fileName = Path.GetFileName(path);
			string documentId = string.Empty;
			foreach (IFileInfo file in files)
			{
				if (file.Name == fileName)
				{
					documentId = ((FileInfo)file).ID;
					break;
				}
			}

			if (string.IsNullOrEmpty(documentId))
				return; // do not fail on not existing file

			QueryResult result = query(string.Format("SELECT Id FROM ContentDocument WHERE Id = '{0}' LIMIT 1", documentId));
			string[] documentRecord = new string[] { result.records[0].Any[0].InnerText };
			this.delete(documentRecord);
			this.emptyRecycleBin(documentRecord);
		}

		public IFileInfo[] GetListing(string path, bool wildcardEnabled, bool filesOnly)
		{
			return GetListing(path, wildcardEnabled, filesOnly, false, string.Empty);
		}

		public IFileInfo[] GetListing(string path, bool wildcardEnabled, bool filesOnly, bool recursive, string filterExpression)
		{
			ArrayList files = new ArrayList();

			string wildcard = "*";
			if (wildcardEnabled && Utils.IsWildcard(path))
			{
				wildcard = Utils.GetFileName(path).ToUpper();
				path = AltDirectoryPath(Utils.GetDirectoryName(path));
				if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					path = path + Path.AltDirectorySeparatorChar;
			}

			// Empty segments are dropped, so "/Lib//A/" yields Lib and A.
			string[] folders = path.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			IGenericExpression<bool> expression = null;
			if (!string.IsNullOrEmpty(filterExpression))
				expression = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(filterExpression);

			// All libraries are fetched and matched by Name in memory. Recursive mode collects the
			// tree of every library. Otherwise the first library whose name equals the first
			// segment is walked, and the loop stops there.
			QueryResult result = query("SELECT Id, Name, ParentContentFolderId, CreatedDate, LastModifiedDate FROM ContentWorkspace");
			int length = result.records == null ? 0 : result.records.Length;
			List<Dictionary<string, string>> libraries = new List<Dictionary<string, string>>();
			bool founded = false;
			for (int i = 0; i < length; i++)
			{
				sObject folder = result.records[i];

				Dictionary<string, string> led_folder = new Dictionary<string, string>();
				foreach (XmlElement element in folder.Any)
					led_folder[element.LocalName] = element.InnerText;

				if (recursive) // when recursive get always all folders
				{
					files.AddRange(GetLibraryFolders(folders, 1, led_folder["ParentContentFolderId"], filesOnly, recursive, wildcard, expression));
				}
				else if (folders.Length > 0 && folders[0] == led_folder["Name"])
				{
					founded = true;
					files = GetLibraryFolders(folders, 1, led_folder["ParentContentFolderId"], filesOnly, recursive, wildcard, expression);
					break;
				}

				libraries.Add(led_folder); // could be used below (not founded & no folders)
			}

			// For a root path the libraries themselves are returned as directory entries, only
			// when filesOnly is set, after the same wildcard and filter test.
			if (!founded && folders.Length == 0 && filesOnly)
			{
				foreach (Dictionary<string, string> library in libraries)
				{
					FileInfo info = new FileInfo();

					info.ID = library["Id"];
					info.FullName = library["Name"];
					// The timestamps must arrive in exactly this form and are read as UTC; any
					// other shape makes ParseExact throw.
					info.CreatedTime = DateTime.ParseExact(library["CreatedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
					info.ModifiedTime = DateTime.ParseExact(library["LastModifiedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
					info.IsDirectory = true;

					bool bo = Utils.IsWildcardMatch(wildcard, 0, info.Name.ToUpper(), 0);
					if (bo && expression != null)
					{
						expression.Owner = info;
						bo = expression.Evaluate();
					}
					if (bo)
						files.Add(info);
				}
			}

			// do not verify if exist, just return all files
			// verify existence in file tasks
			return (IFileInfo[])files.ToArray(typeof(IFileInfo));
		}

		/// <summary>
		/// level is the index in folders of the segment being matched among the children of
		/// parentId. For "Lib/A/" (segments Lib, A), level 1 finds A and recurses at level 2, where
		/// folders.Length == level lists A's subfolders and documents with prefix "Lib/A/". For
		/// "Lib/report.pdf" no child folder has that name, so folders.Length == level + 1 treats
		/// the last segment as a file and asks GetFolderFiles for it.
		/// </summary>
		private ArrayList GetLibraryFolders(string[] folders, int level, string parentId, bool filesOnly, bool recursive, string wildcard, IGenericExpression<bool> expression)
		{
			ArrayList files = new ArrayList();

			QueryResult result = query(string.Format("SELECT Id, Name, ParentContentFolderId, CreatedDate, LastModifiedDate FROM ContentFolder WHERE ParentContentFolderId = '{0}'", parentId));
			List<Dictionary<string, string>> libraries = new List<Dictionary<string, string>>();
			bool founded = false;

			if (result.records != null)
			{
				int length = result.records.Length;
				for (int i = 0; i < length; i++)
				{
					sObject folder = result.records[i];

					Dictionary<string, string> led_folder = new Dictionary<string, string>();
					foreach (XmlElement element in folder.Any)
						led_folder[element.LocalName] = element.InnerText;

					if (recursive) // when recursive go forever down in folders
					{
						files.AddRange(GetLibraryFolders(folders, level + 1, led_folder["Id"], filesOnly, recursive, wildcard, expression));
					}

					// A matching name replaces what was collected so far with the result from one
					// level deeper and ends the scan.
					if (folders.Length > level && folders[level] == led_folder["Name"])
					{
						founded = true;
						files = GetLibraryFolders(folders, level + 1, led_folder["Id"], filesOnly, recursive, wildcard, expression);
						break;
					}

					libraries.Add(led_folder); // could be used below (not founded & no folders)
				}
			}

			if (!founded && folders.Length == level + 1)
			{
				string folder = string.Empty;
				// Rebuilds the directory prefix from the segments above level: level 2 over Lib, A
				// gives "Lib/A/".
				for (int fpi = 0; fpi < level; fpi++)
					folder = folder + folders[fpi] + Path.AltDirectorySeparatorChar;
				files.AddRange(GetFolderFiles(parentId, folder, folders[level], wildcard, expression)); // get files of this folder
			}

			if (!founded && folders.Length == level)
			{
				if (filesOnly)
				{
					foreach (Dictionary<string, string> library in libraries)
					{
						FileInfo info = new FileInfo();

						info.ID = library["Id"];
						info.FullName = library["Name"];
						info.CreatedTime = DateTime.ParseExact(library["CreatedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						info.ModifiedTime = DateTime.ParseExact(library["LastModifiedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						info.IsDirectory = true;

						bool bo = Utils.IsWildcardMatch(wildcard, 0, info.Name.ToUpper(), 0);
						if (bo && expression != null)
						{
							expression.Owner = info;
							bo = expression.Evaluate();
						}
						if (bo)
							files.Add(info);
					}
				}
				// all files in this folder
				string lastFolder = string.Empty;
				for (int fpi = 0; fpi < level; fpi++)
					lastFolder = lastFolder + folders[fpi] + Path.AltDirectorySeparatorChar;
				files.AddRange(GetFolderDocuments(parentId, lastFolder, wildcard, expression));
			}
			return files;
		}

		/// <summary>
		/// Lists every document in the folder with one ContentFolderItem query, then one
		/// ContentDocument query per item. The document fields overwrite the item's, so Id ends up
		/// as the ContentDocument Id. FullName is prefix + Title + "." + FileExtension, as in
		/// "Lib/A/" + "report" + "pdf". Both sides are lowercased for the wildcard test, so
		/// matching ignores case.
		/// </summary>
		private ArrayList GetFolderDocuments(string parentId, string folderPath, string wildcard, IGenericExpression<bool> expression)
		{
			ArrayList files = new ArrayList();

			QueryResult result = query(string.Format("SELECT Id, ContentDocumentId FROM ContentFolderItem WHERE ParentContentFolderId = '{0}'", parentId));

			if (result.records != null)
			{
				int length = result.records.Length;
				for (int i = 0; i < length; i++)
				{
					sObject folder = result.records[i];

					Dictionary<string, string> led_folder = new Dictionary<string, string>();
					foreach (XmlElement element in folder.Any)
						led_folder[element.LocalName] = element.InnerText;

					QueryResult cdresult = query(string.Format("SELECT Id, Title, LatestPublishedVersionId, ContentSize, FileType, FileExtension, ParentId, CreatedDate, LastModifiedDate, Description FROM ContentDocument WHERE Id = '{0}'", led_folder["ContentDocumentId"]));
					if (cdresult.records != null)
					{
						foreach (XmlElement element in cdresult.records[0].Any)
							led_folder[element.LocalName] = element.InnerText;

						FileInfo info = new FileInfo();

						info.ID = led_folder["Id"];
						info.FullName = string.Format("{0}{1}.{2}", folderPath, led_folder["Title"], led_folder["FileExtension"]);
						info.Size = System.Convert.ToInt64(led_folder["ContentSize"]);
						info.CreatedTime = DateTime.ParseExact(led_folder["CreatedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);

						info.ModifiedTime = DateTime.ParseExact(led_folder["LastModifiedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						info.IsDirectory = false;
						bool bo = Utils.IsWildcardMatch(wildcard.ToLower(), 0, info.Name.ToLower(), 0);
						if (bo && expression != null)
						{
							expression.Owner = info;
							bo = expression.Evaluate();
						}
						if (bo)
							files.Add(info);
					}
				}
			}
			return files;
		}

		/// <summary>
		/// Like GetFolderDocuments, but each document query also requires the Title and
		/// FileExtension split from file, so "report.pdf" only matches Title report with extension
		/// pdf. Here the pattern is compared against the uppercased name.
		/// </summary>
		private ArrayList GetFolderFiles(string parentId, string folderPath, string file, string wildcard, IGenericExpression<bool> expression)
		{
			ArrayList files = new ArrayList();

			QueryResult result = query(string.Format("SELECT Id, ContentDocumentId FROM ContentFolderItem WHERE ParentContentFolderId = '{0}'", parentId));

			if (result.records != null)
			{
				int length = result.records.Length;
				for (int i = 0; i < length; i++)
				{
					sObject folder = result.records[i];

					Dictionary<string, string> led_folder = new Dictionary<string, string>();
					foreach (XmlElement element in folder.Any)
						led_folder[element.LocalName] = element.InnerText;

					string fileName = SplitTitle(file, out string fileExt);

					QueryResult cdresult = query(string.Format("SELECT Id, Title, LatestPublishedVersionId, ContentSize, FileType, FileExtension, ParentId, CreatedDate, LastModifiedDate, Description FROM ContentDocument WHERE Id = '{0}' AND Title = '{1}' AND FileExtension = '{2}'", led_folder["ContentDocumentId"], SoqlEscape(fileName), SoqlEscape(fileExt)));
					if (cdresult.records != null)
					{
						foreach (XmlElement element in cdresult.records[0].Any)
							led_folder[element.LocalName] = element.InnerText;

						FileInfo info = new FileInfo();

						info.ID = led_folder["Id"];
						info.FullName = string.Format("{0}{1}.{2}", folderPath, led_folder["Title"], led_folder["FileExtension"]);
						info.Size = System.Convert.ToInt64(led_folder["ContentSize"]);
						info.CreatedTime = DateTime.ParseExact(led_folder["CreatedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);

						info.ModifiedTime = DateTime.ParseExact(led_folder["LastModifiedDate"], "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						info.IsDirectory = false;
						bool bo = Utils.IsWildcardMatch(wildcard, 0, info.Name.ToUpper(), 0);
						if (bo && expression != null)
						{
							expression.Owner = info;
							bo = expression.Evaluate();
						}
						if (bo)
							files.Add(info);
					}
				}
			}
			return files;
		}

		/// <summary>
		/// A trailing slash counts as a directory without querying. Otherwise every segment must
		/// resolve, starting from the library Id, for the result to be true.
		/// </summary>
		public bool IsDirectory(string path)
		{
			if (path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				return true;

			string[] folders = path.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			QueryResult qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			if (qr.records == null)
				return false;

			string parentId = qr.records[0].Any[0].InnerText;
			for (int fi = 1; fi < folders.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", parentId, SoqlEscape(folders[fi])));
				if (fqr.records == null)
					return false;
				parentId = fqr.records[0].Any[0].InnerText;
			}
			return true;
		}

		/// <summary>
		/// Returns early without downloading when the local file exists and overwrite is false. The
		/// whole file is held in memory before it is written.
		/// </summary>
		public long ReceiveFile(string serverPath, string localPath, bool overwrite)
		{
			long fileSize = 0;
			if (!overwrite && File.Exists(localPath))
				return fileSize;

			byte[] data = SapiFileReceiveStream(serverPath);

			File.WriteAllBytes(localPath, data);
			return fileSize;
		}

		/// <summary>
		/// The content is fully downloaded and decoded before the stream is returned.
		/// </summary>
		public Stream ReceiveStream(string serverPath)
		{
			byte[] data = SapiFileReceiveStream(serverPath);
			return new MemoryStream(data);
		}

		/// <summary>
		/// Moves a file between folders of one library and can change its title, but not its
		/// extension. "Lib/A/x.txt" to "Lib/B/y.txt" is allowed, while a different library or a
		/// ".csv" target throws. The source folders must exist; missing target folders are created.
		/// </summary>
		public void RenameFile(string serverPathFrom, string serverPathTo)
		{
			string directoryFrom = AltDirectoryPath(Path.GetDirectoryName(serverPathFrom));
			string fileNameFrom = Path.GetFileName(serverPathFrom);

			if (directoryFrom.Length == 0 || directoryFrom == Path.AltDirectorySeparatorChar.ToString())
				throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] foldersFrom = directoryFrom.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

			string directoryTo = AltDirectoryPath(Path.GetDirectoryName(serverPathTo));
			string fileNameTo = Path.GetFileName(serverPathTo);

			if (directoryTo.Length == 0 || directoryTo == Path.AltDirectorySeparatorChar.ToString())
				throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] foldersTo = directoryTo.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

			if (foldersFrom[0] != foldersTo[0])
				throw new Exception(Res.Connections.SforceLibraryCannotBeDifferent);

			SplitTitle(fileNameFrom, out string tokenFrom);
			string titleTo = SplitTitle(fileNameTo, out string tokenTo);

			if (tokenFrom != tokenTo)
				throw new Exception(Res.Connections.SforceExtensionCannotBeDifferent);

			XmlDocument doc = new XmlDocument();

			QueryResult qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(foldersFrom[0])));
			if (qr.records == null)
				throw new Exception(Res.Connections.SforceNotExistingLibrary);
			string parentId = qr.records[0].Any[0].InnerText;
			for (int fi = 1; fi < foldersFrom.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", parentId, SoqlEscape(foldersFrom[fi])));
				if (fqr.records == null)
					throw new Exception(Res.Connections.SforceNotExistingFolder);
				parentId = fqr.records[0].Any[0].InnerText;
			}

			// foundedFile holds the folder item Id and LatestPublishedVersionId, which the move
			// and the title change below use.
			Dictionary<string, string> foundedFile = RetrieveExistingFile(parentId, fileNameFrom);
			if (foundedFile == null)
			{
				throw new Exception(Res.Connections.SforceNotExistingFile);
			}

			// create target folders if not exists
			qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(foldersTo[0])));
			if (qr.records == null)
			{
				sObject library = new sObject();
				library.type = "ContentWorkspace";
				XmlElement nameElement = doc.CreateElement("Name");
				nameElement.InnerText = foldersTo[0];
				library.Any = new XmlElement[] { nameElement };
				create(new sObject[] { library });
				qr = query(string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(foldersTo[0])));
			}
			string toParentId = qr.records[0].Any[0].InnerText;
			for (int fi = 1; fi < foldersTo.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", toParentId, SoqlEscape(foldersTo[fi])));
				if (fqr.records == null)
				{
					sObject folder = new sObject();
					folder.type = "ContentFolder";
					XmlElement fNameElement = doc.CreateElement("Name");
					fNameElement.InnerText = foldersTo[fi];
					XmlElement pidElement = doc.CreateElement("ParentContentFolderId");
					pidElement.InnerText = toParentId;
					folder.Any = new XmlElement[] { fNameElement, pidElement };
					create(new sObject[] { folder });
					fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", toParentId, SoqlEscape(foldersTo[fi])));
				}
				toParentId = fqr.records[0].Any[0].InnerText;
			}

			// move the folder item into the target folder
			sObject objectDocument = new sObject();
			objectDocument.type = "ContentFolderItem";
			XmlElement documentPidElement = doc.CreateElement("ParentContentFolderId");
			documentPidElement.InnerText = toParentId;
			XmlElement documentIdElement = doc.CreateElement("Id");
			documentIdElement.InnerText = foundedFile["Id"];
			objectDocument.Any = new XmlElement[] { documentIdElement, documentPidElement };
			update(new sObject[] { objectDocument });

			// change title on the version
			sObject objectVersion = new sObject();
			objectVersion.type = "ContentVersion";
			XmlElement versionIdElement = doc.CreateElement("Id");
			versionIdElement.InnerText = foundedFile["LatestPublishedVersionId"];
			XmlElement versionVidElement = doc.CreateElement("Title");
			versionVidElement.InnerText = titleTo;
			objectVersion.Any = new XmlElement[] { versionIdElement, versionVidElement };
			update(new sObject[] { objectVersion });
		}
		/// <summary>
		/// Opens the local file for reading and hands it to SendStream, returning the byte count
		/// SendStream reports.
		/// </summary>
		public long SendFile(string localPath, string serverPath, bool overwrite)
		{
			long fileSize = 0;
			using (Stream localStream = File.OpenRead(localPath))
			{
				fileSize = SendStream(localStream, serverPath, overwrite);
			}
			return fileSize;
		}

		/// <summary>
		/// Uploads to a path like "Lib/A/name.ext", creating the library and folders as needed. If
		/// a file with the same title and extension exists, overwrite false returns 0 without
		/// uploading; otherwise it gets a new major version. A new file is uploaded, linked to the
		/// library and moved into the target folder. Returns the number of bytes read from the
		/// stream.
		/// </summary>
		public long SendStream(Stream localStream, string serverPath, bool overwrite)
		{
			string fileName = Path.GetFileName(serverPath);
			string[] folders = Path.GetDirectoryName(serverPath).Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			if (folders.Length == 0)
				throw new Exception(Res.Connections.SforceFolderMustStartLibrary);

			XmlDocument doc = new XmlDocument();

			QueryResult qr = query(string.Format("SELECT Id, Name, ParentContentFolderId FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			if (qr.records == null)
			{
				sObject library = new sObject();
				library.type = "ContentWorkspace";
				XmlElement nameElement = doc.CreateElement("Name");
				nameElement.InnerText = folders[0];
				library.Any = new XmlElement[] { nameElement };
				create(new sObject[] { library });
				qr = query(string.Format("SELECT Id, Name, ParentContentFolderId FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", SoqlEscape(folders[0])));
			}

			string libraryId = RetrieveValue(qr, "Id", string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", folders[0]));
			// The library's ParentContentFolderId serves as its root folder, and subfolders are
			// walked from there.
			string parentId = RetrieveValue(qr, "ParentContentFolderId", string.Format("SELECT Id FROM ContentWorkspace WHERE Name = '{0}' LIMIT 1", folders[0]));

			string lastParent = parentId;
			for (int fi = 1; fi < folders.Length; fi++)
			{
				QueryResult fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", lastParent, SoqlEscape(folders[fi])));
				if (fqr.records == null)
				{
					sObject folder = new sObject();
					folder.type = "ContentFolder";
					XmlElement fNameElement = doc.CreateElement("Name");
					fNameElement.InnerText = folders[fi];
					XmlElement pidElement = doc.CreateElement("ParentContentFolderId");
					pidElement.InnerText = lastParent;
					folder.Any = new XmlElement[] { fNameElement, pidElement };
					create(new sObject[] { folder });
					fqr = query(string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", lastParent, SoqlEscape(folders[fi])));
				}
				lastParent = RetrieveValue(fqr, "Id", string.Format("SELECT Id FROM ContentFolder WHERE ParentContentFolderId = '{0}' AND Name = '{1}' LIMIT 1", lastParent, folders[fi]));
			}
			Dictionary<string, string> foundedFile = RetrieveExistingFile(lastParent, fileName);
			if (foundedFile != null && !overwrite)
			{
				return 0;
			}

			sObject objectFile = new sObject();
			objectFile.type = "ContentVersion";
			ArrayList fileFields = new ArrayList();
			if (foundedFile != null)
			{
				// new version of the existing document
				XmlElement fileDocumentIdElement = doc.CreateElement("ContentDocumentId");
				fileDocumentIdElement.InnerText = foundedFile["ContentDocumentId"];
				fileFields.Add(fileDocumentIdElement);
				XmlElement fileSsiSysModEntrId = doc.CreateElement("SsiSysModEntrId");
				fileSsiSysModEntrId.InnerText = "147a54aa-602d-4b74-b9cd-69f52cf4d5fd";
				fileFields.Add(fileSsiSysModEntrId);
				XmlElement fileMajorVersionElement = doc.CreateElement("IsMajorVersion");
				fileMajorVersionElement.InnerText = "true";
				fileFields.Add(fileMajorVersionElement);
			}
			XmlElement fileTitleElement = doc.CreateElement("Title");
			fileTitleElement.InnerText = SplitTitle(fileName, out _);
			fileFields.Add(fileTitleElement);
			XmlElement filePidElement = doc.CreateElement("PathOnClient");
			// PathOnClient carries the file name, which the multipart upload requires and uses as
			// the form file name.
			filePidElement.InnerText = fileName;
			fileFields.Add(filePidElement);
			objectFile.Any = (XmlElement[])fileFields.ToArray(typeof(XmlElement));
			// Chooses inline or multipart upload by size; fileSize receives the byte count taken
			// from the stream.
			SaveResult result = this.CreateContentVersion(objectFile, localStream, out long fileSize);

			if (!result.success)
				throw new Exception(ToMessage(result));

			string versionId = result.id;
			if (string.IsNullOrEmpty(versionId))
				throw new Exception($"New file '{serverPath}' has not been created.");

			// A new version stays in the existing document, so no linking or moving is needed.
			if (foundedFile != null)
				return fileSize;

			// get file id from version
			QueryResult documentResult = query(string.Format("SELECT ContentDocumentId FROM ContentVersion WHERE Id = '{0}' LIMIT 1", versionId));
			string documentId = RetrieveValue(documentResult, "ContentDocumentId", string.Format("SELECT ContentDocumentId FROM ContentVersion WHERE Id = '{0}' LIMIT 1", versionId));
			// link files to the library
			sObject libraryObject = new sObject();
			libraryObject.type = "ContentWorkspaceDoc";
			XmlElement dIdElement = doc.CreateElement("ContentDocumentId");
			dIdElement.InnerText = documentId;
			XmlElement lIdElement = doc.CreateElement("ContentWorkspaceId");
			lIdElement.InnerText = libraryId;
			libraryObject.Any = new XmlElement[] { lIdElement, dIdElement };
			create(new sObject[] { libraryObject });

			// After the library link, the code expects a ContentFolderItem for the document under
			// the library's root folder and fails if it is absent. It looks that item up and moves
			// it into the last folder of the path.
			string folderItemId = RetrieveValue(
				query(
					string.Format(@"SELECT Id FROM ContentFolderItem WHERE ParentContentFolderId = '{0}' AND ContentDocumentId = '{1}' LIMIT 1", parentId, documentId)
				),
				"Id",
				string.Format("SELECT Id FROM ContentFolderItem WHERE ContentDocumentId = '{0}' AND ParentContentFolderId = '{1}' LIMIT 1", documentId, parentId)
			);
			// goes into the preferred folder
			sObject targetObject = new sObject();
			targetObject.type = "ContentFolderItem";
			XmlElement cfIdElement = doc.CreateElement("ParentContentFolderId");
			cfIdElement.InnerText = lastParent;
			XmlElement fiIdElement = doc.CreateElement("Id");
			fiIdElement.InnerText = folderItemId;
			targetObject.Any = new XmlElement[] { cfIdElement, fiIdElement };
			update(new sObject[] { targetObject });

			return fileSize;
		}
		/// <summary>
		/// Returns the first non-empty value of the named field from the first record. An empty
		/// result or a missing value throws, quoting the given query text.
		/// </summary>
		private static string RetrieveValue(QueryResult queryResult, string valueName, string sqlUsed)
		{
			if (queryResult == null || queryResult.records == null || queryResult.records.Length == 0 || queryResult.records[0] == null || queryResult.records[0].Any == null)
				throw new Exception("Query '" + sqlUsed + "' failed to get result set.");

			foreach (XmlElement element in queryResult.records[0].Any)
			{
				if (element != null && element.LocalName == valueName && !string.IsNullOrEmpty(element.InnerText))
					return element.InnerText;
			}
			throw new Exception("Query '" + sqlUsed + "' not gets the value '" + valueName + "' from result.");
		}

		/// <summary>
		/// Formats each error as "message (statusCode)", plus " (field1 field2)" when fields are
		/// named. The entries are joined with ", ", and "no error message" is used when none
		/// remain.
		/// </summary>
		private static string ToMessage(WelreRio.Sforce.Service.SaveResult result)
		{
			List<string> errors = new List<string>();

			if (result.errors != null)
			{
				foreach (Sforce.Service.Error error in result.errors)
				{
					if (error != null)
					{
						string msg = $"{error.message} ({error.statusCode})";
						if (error.fields != null && error.fields.Length > 0)
							msg += $" ({string.Join(" ", error.fields)})";

						errors.Add(msg);
					}
				}
			}

			return $"Failed to save file: {(errors.Count > 0 ? "errors=" + string.Join(", ", errors) : "no error message")}";
		}

		public void SetFileTime(string serverPath, DateTime time)
		{
			// Skip setting the time.
		}

		public void SetOptions(IDictionary options)
		{
			// Do not support options.
			throw new NotSupportedException();
		}

		public void Close()
		{
			// SOAP WebService is stateless, so no negotiation of connection needed.
			base.Dispose();
		}

		/// <summary>
		/// Trims the input and normalizes it with Utils.GetAltDirectoryPath. An empty result
		/// becomes "/", which callers reject as the bare root.
		/// </summary>
		private static string AltDirectoryPath(string directory)
		{
			directory = Utils.GetAltDirectoryPath(directory.Trim());
			if (directory == string.Empty) directory = Path.AltDirectorySeparatorChar.ToString();
			return directory;
		}

		// The text after the last dot is the extension and the text before it the title, so
		// "a.b.c" splits into "a.b" and "c". A name without a dot is all title, with no extension.
		private static string SplitTitle(string fileName, out string extension)
		{
			int dot = fileName.LastIndexOf('.');
			extension = dot < 0 ? string.Empty : fileName.Substring(dot + 1);
			return dot < 0 ? fileName : fileName.Substring(0, dot);
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is
		/// not doubled again: O'Brien becomes O\'Brien. Null or empty input is returned unchanged.
		/// </summary>
		private static string SoqlEscape(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;
			return value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		/// <summary>
		/// Resolves the file through the same listing as DeleteFile, then reads VersionData of the
		/// latest version. That data arrives as base64 and is decoded fully into memory.
		/// </summary>
		private byte[] SapiFileReceiveStream(string path)
		{
			string directory = AltDirectoryPath(Path.GetDirectoryName(path));
			IFileInfo[] files = GetListing(directory, false, true /* just files */);
			string fileName = Path.GetFileName(path);
			string contentDocumentId = string.Empty;
			foreach (IFileInfo file in files)
			{
				if (file.Name == fileName)
				{
					contentDocumentId = ((FileInfo)file).ID;
					break;
				}
			}

			QueryResult result = query(string.Format("SELECT VersionData FROM ContentVersion WHERE ContentDocumentId = '{0}' AND IsLatest = TRUE LIMIT 1", contentDocumentId));
			string dataText = result.records[0].Any[0].InnerText;
			return System.Convert.FromBase64String(dataText);
		}

		/// <summary>
		/// Looks in the folder for a document whose Title and FileExtension both match the name,
		/// costing one extra query per folder item. Returns the first match's folder item fields
		/// (Id, ContentDocumentId) plus LatestPublishedVersionId, or null.
		/// </summary>
		private Dictionary<string, string> RetrieveExistingFile(string parentId, string file)
		{
			string fileName = SplitTitle(file, out string fileExt);

			QueryResult result = query(string.Format("SELECT Id, ContentDocumentId FROM ContentFolderItem WHERE ParentContentFolderId = '{0}'", parentId));

			if (result.records != null)
			{
				int length = result.records.Length;
				for (int i = 0; i < length; i++)
				{
					sObject folder = result.records[i];

					Dictionary<string, string> led_folder = new Dictionary<string, string>();
					foreach (XmlElement element in folder.Any)
						led_folder[element.LocalName] = element.InnerText;

					QueryResult cdresult = query(string.Format("SELECT Id, Title, LatestPublishedVersionId, ContentSize, FileType, FileExtension, ParentId, CreatedDate, LastModifiedDate, Description FROM ContentDocument WHERE Id = '{0}' AND Title = '{1}' AND FileExtension = '{2}'", led_folder["ContentDocumentId"], SoqlEscape(fileName), SoqlEscape(fileExt)));
					if (cdresult.records != null)
					{
						// Only the version Id is copied, so Id stays the folder item Id.
						foreach (XmlElement element in cdresult.records[0].Any)
							if (element.LocalName == "LatestPublishedVersionId")
								led_folder["LatestPublishedVersionId"] = element.InnerText;

						return led_folder; // finally we have a record
					}
				}
			}
			// or no record
			return null;
		}

		/// <summary>
		/// Listing entry whose ID holds the ContentDocument Id for files and the library or folder
		/// Id for directories.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			public string Name
			{
				get
				{
					// Name is the last segment of FullName, keeping a trailing slash.
					// "Lib/A/x.pdf" gives "x.pdf", "Lib/A/" searches again before the final slash
					// and gives "A/", and "Lib" gives "Lib".
					int index = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);
					if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
						index = FullName.LastIndexOf(Path.AltDirectorySeparatorChar, index - 1);
					return FullName.Substring(index + 1);
				}
			}

			internal string ID { get; set; }

			public string FullName { get; set; }

			public long Size { get; set; }

			public DateTime ModifiedTime { get; set; }

			public bool IsDirectory { get; set; }

			public DateTime CreatedTime { get; set; }

			public string Hash { get; set; }
		}
	}
}
