/*
 * Presents Salesforce Content libraries and folders through the IFtpClient file-transfer contract.
 * Paths of the form library/folder/.../file map onto ContentWorkspace, ContentFolder,
 * ContentDocument and ContentVersion records. Each path operation splits the path on '/' and
 * resolves the first segment to a library. It then walks child folders one query at a time,
 * creating missing levels for writes and throwing or returning false for reads. Listing runs from
 * GetListing through GetListingRecursive into the two GetListingActivity overloads, which build
 * FileInfo entries and apply a wildcard and an optional compiled filter. Uploads go through
 * CreateContentVersion, which either embeds the bytes in a SOAP create or streams them in a
 * multipart REST request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Xml;

using WelreRio.Sforce.Service;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Instances cache no record ids between calls; every operation resolves its path again from
	/// the library down, so a folder renamed or removed elsewhere is seen at the next call.
	/// </summary>
	internal sealed class GzipSforceService : SforceService, IFtpClient
	{
		public GzipSforceService()
		{
			// Asks the SOAP client to accept and decompress compressed responses; requests are
			// wrapped separately in GetWebRequest.
			EnableDecompression = true;
		}

		#region FileInfo
		/// <summary>
		/// Listing entry handed to callers; ID is internal, so only this class maps a returned
		/// entry back to a record. For files ID holds the latest ContentVersion Id, because
		/// GetListingActivity lets the version's Id overwrite the document's Id. For subfolders it
		/// holds the ContentFolder Id and for libraries the ContentWorkspace Id.
		/// </summary>
		private sealed class FileInfo : IFileInfo
		{
			#region IFileInfo Members

			public string Name
			{
				get
				{
					// Takes the text after the last '/'. If the name ends in '/', it searches once
					// more before that slash, so the trailing slash is kept: "lib/folder/" gives
					// "folder/", "lib/a.txt" gives "a.txt", and "lib" with no slash gives "lib".
					int index = FullName.LastIndexOf(Path.AltDirectorySeparatorChar);
					if (FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					{
						index = FullName.LastIndexOf(Path.AltDirectorySeparatorChar, index - 1);
					}
					return FullName.Substring(index + 1);
				}
			}

			internal string ID
			{
				get;
				set;
			}

			public string FullName
			{
				get;
				set;
			}

			public long Size
			{
				get;
				set;
			}

			public DateTime ModifiedTime
			{
				get;
				set;
			}

			public bool IsDirectory
			{
				get;
				set;
			}

			public DateTime CreatedTime
			{
				get;
				set;
			}

			public string Hash
			{
				get;
				set;
			}

			#endregion
		}
		#endregion

		#region IFtpClient Members

		public void CreateDirectory(string directory)
		{
			// Rejects an empty path or the bare root, because the first segment has to name a
			// library.
			if (directory.Length == 0 || directory == Path.AltDirectorySeparatorChar.ToString()) throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] folders = directory.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			XmlDocument doc = new XmlDocument();
			// lib
			QueryResult qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			// A null records array means no match. The library is looked up by DeveloperName but
			// created with only Name set, and is then queried again so its Id comes from the same
			// query shape.
			if (qr.records == null)
			{
				sObject so = new sObject();
				so.type = "ContentWorkspace";
				XmlElement xe = doc.CreateElement("Name");
				xe.InnerText = folders[0];
				so.Any = new XmlElement[] { xe };
				create(new sObject[] { so });
				qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			}
			// The Id is the first selected field of the first matching record. Each later segment
			// is looked up as a ContentFolder whose parent is the current Id, created and queried
			// again if missing, so after the loop id holds the deepest folder.
			string id = qr.records[0].Any[0].InnerText;
			// sub-folders
			for (int i = 1; i < folders.Length; i++)
			{
				QueryResult qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(folders[i]), id));
				if (qf.records == null)
				{
					sObject so = new sObject();
					so.type = "Resource";
					XmlElement xe1 = doc.CreateElement("Name");
					xe1.InnerText = folders[i];
					XmlElement xe2 = doc.CreateElement("ParentContentFolderId");
					xe2.InnerText = id;
					so.Any = new XmlElement[] { xe1, xe2 };
					create(new sObject[] { so });
					qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(folders[i]), id));
				}
				id = qf.records[0].Any[0].InnerText;
			}
		}

		public void DeleteDirectory(string directory)
		{
			if (directory.Length == 0 || directory == Path.AltDirectorySeparatorChar.ToString()) throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] folders = directory.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			// lib
			QueryResult qr = query(string.Format("Select Id, RootContentFolderId from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			// A missing library is an error here, whereas CreateDirectory creates it.
			if (qr.records == null)
			{
				throw new Exception(Res.Connections.SforceNotExistingLibrary);
			}
			// Copies the returned fields into a dictionary keyed by element name, so Id and
			// RootContentFolderId can be read whatever their order in the response.
			Dictionary<string, string> lib = new Dictionary<string, string>();
			foreach (XmlElement elem in qr.records[0].Any)
			{
				lib[elem.LocalName] = elem.InnerText;
			}
			string id = lib["RootContentFolderId"];
			// A one-segment path deletes the library record itself; deeper paths walk from the
			// library's root folder and delete only the last folder. For example, "Lib" deletes
			// Lib, while "Lib/A/B" resolves A under the root folder, then B under A, and deletes
			// B.
			if (folders.Length == 1)
			{
				string[] ids = new string[] { lib["Id"] };
				DeleteResult dr = delete(ids)[0];
				// Only the first error's message is raised. On success emptyRecycleBin purges the
				// record so it is not left recoverable. That call is inherited and not redeclared
				// here, so it runs without the retry wrapper.
				if (dr.errors != null && dr.errors.Length > 0)
				{
					throw new Exception(dr.errors[0].message);
				}
				emptyRecycleBin(ids);
				return;
			}
			// sub-folders
			for (int i = 1; i < folders.Length; i++)
			{
				QueryResult qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(folders[i]), id));
				if (qf.records == null)
				{
					throw new Exception(Res.Connections.SforceNotExistingFolder);
				}
				id = qf.records[0].Any[0].InnerText;
			}
			{
				string[] ids = new string[] { id };
				DeleteResult dr = delete(ids)[0];
				if (dr.errors != null && dr.errors.Length > 0)
				{
					throw new Exception(dr.errors[0].message);
				}
				emptyRecycleBin(ids);
			}
		}

		public void DeleteFile(string filename)
		{
			// Lists the parent directory and takes the entry whose Name equals the file name
			// exactly, in the "Title.Extension" form that GetListingActivity builds. If no entry
			// matches, the method returns without error.
			string path = MakeUnixStyle(Path.GetDirectoryName(filename));
			IFileInfo[] listing = GetListing(path, false, true);
			string title = Path.GetFileName(filename);
			string id = string.Empty;
			foreach (IFileInfo fi in listing)
			{
				if (fi.Name == title)
				{
					id = ((FileInfo)fi).ID;
					break;
				}
			}
			if (string.IsNullOrEmpty(id)) return;
			// The listing ID is a ContentVersion Id; its ContentDocumentId is fetched, and that
			// whole document, not one version, is deleted and purged.
			QueryResult queryResult = query(string.Format("Select ContentDocumentId from ContentVersion where Id = '{0}'", id));
			string[] ids = new string[] { queryResult.records[0].Any[0].InnerText };
			delete(ids);
			emptyRecycleBin(ids);
		}

		/// <summary>
		/// Non-recursive shorthand with no filter expression.
		/// </summary>
		public IFileInfo[] GetListing(string path, bool wildcard, bool listDirectories)
		{
			return GetListing(path, wildcard, listDirectories, false, string.Empty);
		}

		public IFileInfo[] GetListing(string path, bool wildcard, bool listDirectories, bool bRecursive, string sFilter)
		{
			ArrayList alFIs = new ArrayList();
			string wildcardString = "*";
			if (wildcard && Utils.IsWildcard(path))
			{
				wildcardString = Utils.GetFileName(path).ToUpper();
				path = MakeUnixStyle(Utils.GetDirectoryName(path));
				if (!path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					path = path + Path.AltDirectorySeparatorChar;
				}
			}
			string[] folders = path.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			Flee.PublicTypes.IGenericExpression<bool> exprFilter = null;
			if (!string.IsNullOrEmpty(sFilter))
			{
				// The filter is compiled once against a blank FileInfo. Each candidate is later
				// set as Owner before Evaluate, so the expression reads that entry's properties.
				exprFilter = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(sFilter);
			}
			// Every library is fetched in one query and matched by Name in memory.
			QueryResult qlib = query("Select Id, Name, RootContentFolderId, CreatedDate, LastModifiedDate from ContentWorkspace");
			int count = qlib.records == null ? 0 : qlib.records.Length;
			List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
			bool singleDone = false;
			for (int i = 0; i < count; i++)
			{
				sObject so = qlib.records[i];
				Dictionary<string, string> dic = new Dictionary<string, string>();
				foreach (XmlElement elem in so.Any)
				{
					dic[elem.LocalName] = elem.InnerText;
				}
				// In recursive mode every library is descended from its root folder, whatever the
				// first segment is. Otherwise only the library whose Name equals the first segment
				// is descended; its result replaces alFIs and the loop stops. Libraries passed
				// over are kept in list for the root listing below.
				if (bRecursive)
				{
					alFIs.AddRange(GetListingRecursive(folders, 1, dic["RootContentFolderId"], listDirectories, bRecursive, wildcardString, exprFilter));
				}
				else
				{
					if (folders.Length > 0 && folders[0] == dic["Name"])
					{
						singleDone = true;
						alFIs = GetListingRecursive(folders, 1, dic["RootContentFolderId"], listDirectories, bRecursive, wildcardString, exprFilter);
						break;
					}
				}
				list.Add(dic);
			}
			// Only the root path, with no segments, lists the libraries themselves, and only when
			// listDirectories is set. A named library that does not exist yields an empty array.
			if (!singleDone && folders.Length == 0)
			{
				if (listDirectories)
				{
					foreach (Dictionary<string, string> dic in list)
					{
						FileInfo fi = new FileInfo();
						fi.ID = dic["Id"];
						fi.FullName = dic["Name"];
						// The date text must match the sortable "s" pattern exactly or ParseExact
						// throws. AssumeUniversal reads it as UTC and returns it converted to
						// local time.
						fi.CreatedTime = DateTime.ParseExact(dic["CreatedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.ModifiedTime = DateTime.ParseExact(dic["LastModifiedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.IsDirectory = true;
						// The library name is upper-cased to match the upper-cased pattern, so the
						// wildcard test ignores case. The filter expression runs only on names
						// that already match.
						bool match = Utils.IsWildcardMatch(wildcardString, 0, fi.Name.ToUpper(), 0);
						if (match && exprFilter != null)
						{
							exprFilter.Owner = fi;
							match = exprFilter.Evaluate();
						}
						if (match)
						{
							alFIs.Add(fi);
						}
					}
				}
			}
			return (IFileInfo[])alFIs.ToArray(typeof(IFileInfo));
		}

		public bool IsDirectory(string filename)
		{
			// A trailing '/' counts as a directory without any query. Otherwise the first segment
			// must be an existing library and each further segment an existing child folder. Any
			// missing level returns false, so a path ending in a file name normally returns false.
			if (filename.EndsWith(Path.AltDirectorySeparatorChar.ToString())) return true;
			string[] folders = filename.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			// lib
			QueryResult qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			if (qr.records == null)
			{
				return false;
			}
			string id = qr.records[0].Any[0].InnerText;
			// sub-folders
			for (int i = 1; i < folders.Length; i++)
			{
				QueryResult qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(folders[i]), id));
				if (qf.records == null)
				{
					return false;
				}
				id = qf.records[0].Any[0].InnerText;
			}
			return true;
		}

		/// <summary>
		/// Resume is not implemented and the result is always 0. Without bResume an existing local
		/// file is left as it is and nothing is downloaded; with bResume the whole remote file is
		/// fetched again and overwrites it.
		/// </summary>
		public long ReceiveFile(string remoteFile, string localFile, bool bResume)
		{
			long iRestPosition = 0; // not support resume
			if (!bResume && File.Exists(localFile))
			{
				return iRestPosition;
			}
			byte[] data = RetrieveFile(remoteFile);
			File.WriteAllBytes(localFile, data);
			return iRestPosition;
		}

		public Stream ReceiveStream(string remoteFile)
		{
			// The whole file is held in memory before the stream is returned.
			return new MemoryStream(RetrieveFile(remoteFile));
		}

		/// <summary>
		/// Both paths must lie in the same library and keep the same extension. "Lib/A/x.txt" to
		/// "Lib/B/y.txt" moves the document to folder B and sets its title to "y", while
		/// "Lib/x.txt" to "Other/x.txt" or to "Lib/x.csv" throws. Source folders must exist; target
		/// folders are created as needed.
		/// </summary>
		public void RenameFile(string pathFrom, string pathTo)
		{
			string pathF = MakeUnixStyle(Path.GetDirectoryName(pathFrom));
			string titleF = Path.GetFileName(pathFrom);
			if (pathF.Length == 0 || pathF == Path.AltDirectorySeparatorChar.ToString()) throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] foldersF = pathF.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			string pathT = MakeUnixStyle(Path.GetDirectoryName(pathTo));
			string titleT = Path.GetFileName(pathTo);
			if (pathT.Length == 0 || pathT == Path.AltDirectorySeparatorChar.ToString()) throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			string[] foldersT = pathT.Split(new char[] { Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			if (foldersF[0] != foldersT[0]) throw new Exception(Res.Connections.SforceLibraryCannotBeDifferent);
			// Only the source extension is kept from this split; the lookup below passes the full
			// titleF to GetFile.
			SplitTitle(titleF, out string extF);
			string newTitle = SplitTitle(titleT, out string extT);
			if (extF != extT) throw new Exception(Res.Connections.SforceExtensionCannotBeDifferent);
			XmlDocument doc = new XmlDocument();
			// lib
			string idF;
			{
				QueryResult qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(foldersF[0])));
				if (qr.records == null)
				{
					throw new Exception(Res.Connections.SforceNotExistingLibrary);
				}
				idF = qr.records[0].Any[0].InnerText;
			}
			// sub-folders
			for (int i = 1; i < foldersF.Length; i++)
			{
				QueryResult qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(foldersF[i]), idF));
				if (qf.records == null)
				{
					throw new Exception(Res.Connections.SforceNotExistingFolder);
				}
				idF = qf.records[0].Any[0].InnerText;
			}
			// existing file - get id
			Dictionary<string, string> existingFile = GetFile(idF, titleF);
			if (existingFile == null)
			{
				throw new Exception(Res.Connections.SforceNotExistingFile);
			}
			// target lib/folder
			// lib
			string idT;
			{
				QueryResult qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(foldersT[0])));
				if (qr.records == null)
				{
					sObject so = new sObject();
					so.type = "ContentWorkspace";
					XmlElement xe = doc.CreateElement("Name");
					xe.InnerText = foldersT[0];
					so.Any = new XmlElement[] { xe };
					create(new sObject[] { so });
					qr = query(string.Format("Select Id from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(foldersT[0])));
				}
				idT = qr.records[0].Any[0].InnerText;
			}
			// sub-folders
			for (int i = 1; i < foldersT.Length; i++)
			{
				QueryResult qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(foldersT[i]), idT));
				if (qf.records == null)
				{
					sObject so = new sObject();
					so.type = "Resource";
					XmlElement xe1 = doc.CreateElement("Name");
					xe1.InnerText = foldersT[i];
					XmlElement xe2 = doc.CreateElement("ParentContentFolderId");
					xe2.InnerText = idT;
					so.Any = new XmlElement[] { xe1, xe2 };
					create(new sObject[] { so });
					qf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(foldersT[i]), idT));
				}
				idT = qf.records[0].Any[0].InnerText;
			}
			// Move to folder - update ContentDocument
			sObject so1 = new sObject();
			so1.type = "ContentDocument";
			XmlElement xe3 = doc.CreateElement("Id");
			xe3.InnerText = existingFile["Id"];
			XmlElement xe4 = doc.CreateElement("ParentContentFolderId");
			xe4.InnerText = idT;
			so1.Any = new XmlElement[] { xe3, xe4 };
			update(new sObject[] { so1 });
			// Rename title - update ContentVersion
			sObject so2 = new sObject();
			so2.type = "ContentVersion";
			XmlElement xe5 = doc.CreateElement("Id");
			xe5.InnerText = existingFile["ContentDocumentId"];
			XmlElement xe6 = doc.CreateElement("Title");
			xe6.InnerText = newTitle;
			so2.Any = new XmlElement[] { xe5, xe6 };
			update(new sObject[] { so2 });
		}

		public long SendFile(string localFile, string remoteFile, bool bResume)
		{
			long iRestPosition = 0; // not support resume
			// The local file is closed even if the upload throws, and the byte count reported by
			// SendStream is passed on.
			using (Stream stream = File.OpenRead(localFile))
			{
				iRestPosition = SendStream(stream, remoteFile, bResume);
			}
			return iRestPosition;
		}

		public long SendStream(Stream stream, string remoteFile, bool bResume)
		{
			string title = Path.GetFileName(remoteFile);
			// Path.GetDirectoryName returns the directory with the platform separator, so the
			// split uses DirectorySeparatorChar. A remote file with no directory throws, because
			// the first segment must name a library.
			string[] folders = Path.GetDirectoryName(remoteFile).Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
			if (folders.Length == 0) throw new Exception(Res.Connections.SforceFolderMustStartLibrary);
			XmlDocument doc = new XmlDocument();
			// lib
			QueryResult qlib = query(string.Format("Select Id, RootContentFolderId from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			if (qlib.records == null)
			{
				sObject so = new sObject();
				so.type = "ContentWorkspace";
				XmlElement xe = doc.CreateElement("Name");
				xe.InnerText = folders[0];
				so.Any = new XmlElement[] { xe };
				create(new sObject[] { so });
				qlib = query(string.Format("Select Id, RootContentFolderId from ContentWorkspace Where DeveloperName = '{0}'", EscapeSoql(folders[0])));
			}
			// libId is used later to link a new document to the library; parentId is the library's
			// root folder, where the folder walk starts. Each lookup throws with a descriptive
			// message if the query still finds nothing.
			string libId = GetQueryResult(qlib, "Id", string.Format("Root content folder for library '{0}'", folders[0]));
			string parentId = GetQueryResult(qlib, "RootContentFolderId", string.Format("Root content folder for library '{0}'", folders[0]));
			// subfolders
			string id = parentId;
			// 1 - lib, 2 - first folder
			for (int i = 1; i < folders.Length; i++)
			{
				QueryResult qsf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId = '{1}'", EscapeSoql(folders[i]), id));
				if (qsf.records == null)
				{
					sObject so = new sObject();
					so.type = "Resource";
					XmlElement xe1 = doc.CreateElement("Name");
					xe1.InnerText = folders[i];
					XmlElement xe2 = doc.CreateElement("ParentContentFolderId");
					xe2.InnerText = id;
					so.Any = new XmlElement[] { xe1, xe2 };
					create(new sObject[] { so });
					qsf = query(string.Format("Select Id from ContentFolder where Name = '{0}' AND ParentContentFolderId ='{1}'", EscapeSoql(folders[i]), id));
				}
				id = GetQueryResult(qsf, "Id", string.Format("Subfolder '{0}' of folder '{1}'", folders[i], id));
			}
			// check if file exists in Sforce
			Dictionary<string, string> existingFIle = GetFile(id, title);
			// An existing file with bResume false is skipped and 0 is returned. With bResume true,
			// a new version is added to the existing document by setting ContentDocumentId, a
			// version note and VersionFlag.
			if (existingFIle != null && !bResume) return 0;
			// Create content version (blob)
			sObject so1 = new sObject();
			so1.type = "ContentVersion";
			ArrayList elements = new ArrayList();
			if (existingFIle != null)
			{
				XmlElement xe8 = doc.CreateElement("ContentDocumentId");
				xe8.InnerText = existingFIle["Id"];
				elements.Add(xe8);
				XmlElement xe11 = doc.CreateElement("VersionNote");
				xe11.InnerText = "Updated version";
				elements.Add(xe11);
				XmlElement xe12 = doc.CreateElement("VersionFlag");
				xe12.InnerText = "true";
				elements.Add(xe12);
			}
			// Title holds the name without its extension ("report.pdf" gives "report") and
			// PathOnClient holds the full file name. UploadContentVersion requires PathOnClient
			// and takes the multipart file name from it.
			XmlElement xe4 = doc.CreateElement("Title");
			xe4.InnerText = SplitTitle(title, out _);
			elements.Add(xe4);
			XmlElement xe7 = doc.CreateElement("PathOnClient");
			xe7.InnerText = title;
			elements.Add(xe7);
			so1.Any = (XmlElement[])elements.ToArray(typeof(XmlElement));
			long iRestPosition;
			// CreateContentVersion measures or buffers the stream and returns its byte count in
			// iRestPosition, which becomes this method's result.
			SaveResult sr = CreateContentVersion(so1, stream, out iRestPosition);
			if (!sr.success)
			{
				throw new Exception(GetSaveResult(sr));
			}
			// get created blob id
			string contentVersionId = sr.id;
			if (string.IsNullOrEmpty(contentVersionId))
			{
				throw new Exception("ContentVersion blob was not created. Sforce file target: '" + remoteFile + "'.");
			}
			// An added version belongs to a document that already sits in its folder, so the
			// linking and moving below apply only to new documents.
			if (existingFIle != null)
			{
				return iRestPosition;
			}
			// get generated container document id
			string contentDocumentId = GetQueryResult(query(string.Format("Select ContentDocumentId from ContentVersion where Id = '{0}'", contentVersionId)), "ContentDocumentId", string.Format("ContentDocument for ContentVersion blob '{0}'", contentVersionId));
			// link content document to library
			sObject so2 = new sObject();
			so2.type = "ContentDocumentLink";
			XmlElement xe9 = doc.CreateElement("ContentDocumentId");
			xe9.InnerText = contentDocumentId;
			XmlElement xe5 = doc.CreateElement("LinkedEntityId");
			xe5.InnerText = libId;
			so2.Any = new XmlElement[] { xe5, xe9 };
			create(new sObject[] { so2 });
			// get latest version of the document
			string contentVersionIdLatest = GetQueryResult(query(string.Format("Select Id from ContentVersion where IsLatest = TRUE AND ContentDocumentId = '{1}'", parentId, contentDocumentId)), "Id", string.Format("Latest ContentVersion for ContentDocument '{0}' in folder '{1}'", contentDocumentId, parentId));
			// update associated file within folder
			sObject so3 = new sObject();
			so3.type = "ContentDocument";
			XmlElement xe6 = doc.CreateElement("ParentContentFolderId");
			xe6.InnerText = id;
			XmlElement xe10 = doc.CreateElement("Id");
			xe10.InnerText = contentDocumentId;
			so3.Any = new XmlElement[] { xe6, xe10 };
			update(new sObject[] { so3 });
			return iRestPosition;
		}

		private static string GetQueryResult(QueryResult queryResult, string field, string source)
		{
			// Reads only the first record and returns the first of its fields whose name equals
			// field and whose text is not empty, so an empty value counts as missing. source only
			// feeds the error text.
			if (queryResult == null || queryResult.records == null || queryResult.records.Length == 0 || queryResult.records[0] == null || queryResult.records[0].Any == null)
			{
				throw new Exception("No associated record found for " + source + ".");
			}
			foreach (XmlElement elem in queryResult.records[0].Any)
			{
				if (elem != null && elem.LocalName == field && !string.IsNullOrEmpty(elem.InnerText))
				{
					return elem.InnerText;
				}
			}
			throw new Exception("Query result for " + source + " does not contain field '" + field + "'.");
		}

		private static string GetSaveResult(SaveResult saveResult)
		{
			// Formats each non-null error as its message, its status code in brackets and, if
			// present, the field list. "NONE" is used when there are no errors. The text becomes
			// the exception for a failed ContentVersion create.
			List<string> messages = new List<string>();
			if (saveResult.errors != null)
			{
				foreach (Error error in saveResult.errors)
				{
					if (error == null) continue;
					string message = error.message + " [" + error.statusCode + "] ";
					if (error.fields != null && error.fields.Length != 0)
					{
						message += " Fields [" + string.Join(", ", error.fields) + "] ";
					}
					messages.Add(message);
				}
			}
			return "API query result. Error messages: " + (messages.Count == 0 ? "NONE" : "(" + string.Join("), (", messages));
		}

		public void SetFileTime(string filename, DateTime dtUTC)
		{
			// not supported
		}

		public void SetOptions(IDictionary options)
		{
			throw new NotSupportedException();
		}

		public void Close()
		{
			// Releases the underlying SOAP client through its Dispose.
			base.Dispose();
		}

		#endregion

		private static string MakeUnixStyle(string path)
		{
			// Trims the path and normalizes it with Utils.GetAltDirectoryPath. An empty result
			// becomes "/", so the callers' root checks treat "no directory" as the root; for
			// example, GetDirectoryName("x.txt") is "" and becomes "/".
			path = Utils.GetAltDirectoryPath(path.Trim());
			if (path == string.Empty)
			{
				path = Path.AltDirectorySeparatorChar.ToString();
			}
			return path;
		}

		// The text after the last dot is the extension and the text before it the title, so
		// "a.b.c" splits into "a.b" and "c". A name without a dot is all title, with no extension.
		private static string SplitTitle(string fileName, out string extension)
		{
			int dot = fileName.LastIndexOf('.');
			extension = dot < 0 ? string.Empty : fileName.Substring(dot + 1);
			return dot < 0 ? fileName : fileName.Substring(0, dot);
		}

		private static string EscapeSoql(string value)
		{
			// Backslashes are doubled before quotes are escaped, so the backslash added for a
			// quote is not doubled again: a'b\c becomes a\'b\\c. A null value passes through as
			// null.
			return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
		}

		/// <summary>
		/// Lists the children of folder id at depth level, where folders[0] is the library and
		/// level 1 is its root folder. For "Lib/Docs/report.pdf", Docs matches at level 1 and
		/// recursion goes to level 2. There no folder is named "report.pdf" and folders has level+1
		/// entries, so it becomes a file lookup with prefix "Lib/Docs/". For "Lib/Docs", level 2
		/// equals folders.Length, so the contents of Docs are listed.
		/// </summary>
		private ArrayList GetListingRecursive(string[] folders, int level, string id, bool listDirectories, bool bRecursive, string wildcard, Flee.PublicTypes.IGenericExpression<bool> exprFilter)
		{
			ArrayList alFIs = new ArrayList();
			QueryResult qd = query(string.Format("Select Id, Name, CreatedDate, LastModifiedDate from ContentFolder where ParentContentFolderId = '{0}'", id));
			List<Dictionary<string, string>> list = new List<Dictionary<string, string>>(); // for current recursion level files
			bool singleDone = false;
			if (qd.records != null)
			{
				int countDir = qd.records.Length;
				for (int j = 0; j < countDir; j++)
				{
					sObject soDir = qd.records[j];
					Dictionary<string, string> dic = new Dictionary<string, string>();
					foreach (XmlElement elem in soDir.Any)
					{
						dic[elem.LocalName] = elem.InnerText;
					}
					// In recursive mode every child is descended and its results appended. A child
					// whose Name equals the next path segment then replaces everything gathered so
					// far and ends the loop, so only the named branch is returned.
					if (bRecursive)
					{
						alFIs.AddRange(GetListingRecursive(folders, level + 1, dic["Id"], listDirectories, bRecursive, wildcard, exprFilter));
					}
					if (folders.Length > level && folders[level] == dic["Name"])
					{
						singleDone = true;
						alFIs = GetListingRecursive(folders, level + 1, dic["Id"], listDirectories, bRecursive, wildcard, exprFilter);
						break;
					}
					list.Add(dic);
				}
			}
			// query records in folder
			if (!singleDone && folders.Length == level + 1)
			{
				string folder = string.Empty;
				for (int i = 0; i < level; i++)
				{
					folder += folders[i] + Path.AltDirectorySeparatorChar;
				}
				alFIs.AddRange(GetListingActivity(id, folder, folders[level], wildcard, exprFilter));
			}
			// query files in lib root
			if (!singleDone && folders.Length == level)
			{
				if (listDirectories)
				{
					foreach (Dictionary<string, string> dic in list)
					{
						FileInfo fi = new FileInfo();
						fi.ID = dic["Id"];
						fi.FullName = dic["Name"];
						fi.CreatedTime = DateTime.ParseExact(dic["CreatedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.ModifiedTime = DateTime.ParseExact(dic["LastModifiedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.IsDirectory = true;
						bool match = Utils.IsWildcardMatch(wildcard, 0, fi.Name.ToUpper(), 0);
						if (match && exprFilter != null)
						{
							exprFilter.Owner = fi;
							match = exprFilter.Evaluate();
						}
						if (match)
						{
							alFIs.Add(fi);
						}
					}
				}
				string folder = string.Empty;
				for (int i = 0; i < level; i++)
				{
					folder += folders[i] + Path.AltDirectorySeparatorChar;
				}
				alFIs.AddRange(GetListingActivity(id, folder, wildcard, exprFilter));
			}
			return alFIs;
		}

		/// <summary>
		/// Finds the documents whose ParentId is the folder, fetches each one's latest version with
		/// one extra query per document, and turns it into a file entry. The version's fields
		/// overwrite the document's in the same dictionary, so Id ends up as the ContentVersion Id.
		/// FullName is prefix, Title, '.' and FileExtension: "Lib/Docs/", "report" and "pdf" give
		/// "Lib/Docs/report.pdf".
		/// </summary>
		private ArrayList GetListingActivity(string id, string path, string wildcard, Flee.PublicTypes.IGenericExpression<bool> exprFilter)
		{
			ArrayList alFIs = new ArrayList();
			QueryResult qd = query(string.Format("Select Id, LatestPublishedVersionId from ContentDocument where ParentId = '{0}'", id));
			if (qd.records != null)
			{
				int countDir = qd.records.Length;
				for (int j = 0; j < countDir; j++)
				{
					sObject soDir = qd.records[j];
					Dictionary<string, string> dic = new Dictionary<string, string>();
					foreach (XmlElement elem in soDir.Any)
					{
						dic[elem.LocalName] = elem.InnerText;
					}
					// for file
					QueryResult qf = query(string.Format("Select Id, Title, CreatedDate, LastModifiedDate, ContentSize, FileExtension from ContentVersion where IsLatest = TRUE AND ContentDocumentId = '{0}'", dic["Id"]));
					if (qf.records != null)
					{
						foreach (XmlElement elem in qf.records[0].Any)
						{
							dic[elem.LocalName] = elem.InnerText;
						}
						FileInfo fi = new FileInfo();
						fi.ID = dic["Id"];
						fi.FullName = string.Format("{0}{1}.{2}", path, dic["Title"], dic["FileExtension"]);
						// ContentSize arrives as text and is converted to a 64-bit size.
						fi.Size = Convert.ToInt64(dic["ContentSize"]);
						fi.CreatedTime = DateTime.ParseExact(dic["CreatedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.ModifiedTime = DateTime.ParseExact(dic["LastModifiedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.IsDirectory = false;
						{
							// Pattern and name are both lower-cased here, so the match ignores
							// case.
							bool match = Utils.IsWildcardMatch(wildcard.ToLower(), 0, fi.Name.ToLower(), 0);
							if (match && exprFilter != null)
							{
								exprFilter.Owner = fi;
								match = exprFilter.Evaluate();
							}
							if (match)
							{
								alFIs.Add(fi);
							}
						}
					}
				}
			}
			return alFIs;
		}

		/// <summary>
		/// Works like the other overload, but each version query also requires the Title and
		/// FileExtension obtained by splitting filter, so only the named file can be returned.
		/// "report.pdf" searches Title 'report' and FileExtension 'pdf'; a filter without a dot
		/// searches an empty extension.
		/// </summary>
		private ArrayList GetListingActivity(string id, string path, string filter, string wildcard, Flee.PublicTypes.IGenericExpression<bool> exprFilter)
		{
			ArrayList alFIs = new ArrayList();
			QueryResult qd = query(string.Format("Select Id, LatestPublishedVersionId from ContentDocument where ParentId = '{0}'", id));
			if (qd.records != null)
			{
				int countDir = qd.records.Length;
				for (int j = 0; j < countDir; j++)
				{
					sObject soDir = qd.records[j];
					Dictionary<string, string> dic = new Dictionary<string, string>();
					foreach (XmlElement elem in soDir.Any)
					{
						dic[elem.LocalName] = elem.InnerText;
					}
					// for file
					string titleFilter = SplitTitle(filter, out string extFilter);
					QueryResult qf = query(string.Format("Select Id, Title, CreatedDate, LastModifiedDate, ContentSize, FileExtension from ContentVersion where IsLatest = TRUE AND ContentDocumentId = '{0}' AND Title = '{1}' AND FileExtension = '{2}'", dic["Id"], EscapeSoql(titleFilter), EscapeSoql(extFilter)));
					if (qf.records != null)
					{
						foreach (XmlElement elem in qf.records[0].Any)
						{
							dic[elem.LocalName] = elem.InnerText;
						}
						FileInfo fi = new FileInfo();
						fi.ID = dic["Id"];
						fi.FullName = string.Format("{0}{1}.{2}", path, dic["Title"], dic["FileExtension"]);
						fi.Size = Convert.ToInt64(dic["ContentSize"]);
						fi.CreatedTime = DateTime.ParseExact(dic["CreatedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.ModifiedTime = DateTime.ParseExact(dic["LastModifiedDate"], "s", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
						fi.IsDirectory = false;
						{
							bool match = Utils.IsWildcardMatch(wildcard, 0, fi.Name.ToUpper(), 0);
							if (match && exprFilter != null)
							{
								exprFilter.Owner = fi;
								match = exprFilter.Evaluate();
							}
							if (match)
							{
								alFIs.Add(fi);
							}
						}
					}
				}
			}
			return alFIs;
		}

		private byte[] RetrieveFile(string filename)
		{
			// Finds the file's ContentVersion Id through a listing of its parent folder. It then
			// downloads VersionData, which the SOAP response carries as base64, and decodes it
			// into one byte array.
			string path = MakeUnixStyle(Path.GetDirectoryName(filename));
			IFileInfo[] listing = GetListing(path, false, true);
			string title = Path.GetFileName(filename);
			string id = string.Empty;
			foreach (IFileInfo fi in listing)
			{
				if (fi.Name == title)
				{
					id = ((FileInfo)fi).ID;
					break;
				}
			}
			return Convert.FromBase64String(query(string.Format("Select VersionData from ContentVersion where Id = '{0}'", id)).records[0].Any[0].InnerText);
		}

		private Dictionary<string, string> GetFile(string idFolder, string titleWithExt)
		{
			// Checks each document in the folder and returns at the first whose latest version
			// matches both title and extension exactly, or null if none does. The dictionary holds
			// the document's Id and LatestPublishedVersionId, plus the key ContentDocumentId set
			// to the first field of the matching version row, its Id.
			string titleFilter = SplitTitle(titleWithExt, out string extFilter);
			// for files in folder
			QueryResult qdoc = query(string.Format("Select Id, LatestPublishedVersionId from ContentDocument where ParentId = '{0}'", idFolder));
			if (qdoc.records != null)
			{
				for (int j = 0; j < qdoc.records.Length; j++)
				{
					sObject so1 = qdoc.records[j];
					Dictionary<string, string> dic = new Dictionary<string, string>();
					foreach (XmlElement elem in so1.Any)
					{
						dic[elem.LocalName] = elem.InnerText;
					}
					// for file
					QueryResult qf = query(string.Format("Select Id, Title from ContentVersion where IsLatest = TRUE AND ContentDocumentId = '{0}' AND Title = '{1}' AND FileExtension = '{2}'", dic["Id"], EscapeSoql(titleFilter), EscapeSoql(extFilter)));
					if (qf.records != null)
					{
						dic["ContentDocumentId"] = qf.records[0].Any[0].InnerText;
						return dic;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// By default there are no retries, no delay and no error pattern.
		/// </summary>
		private int _MaxRetries = 0;
		private TimeSpan _RetryInterval = TimeSpan.Zero;
		private string _RetryErrorRegex = null;

		public int MaxRetries
		{
			get { return _MaxRetries; }
			set { _MaxRetries = value; }
		}

		public TimeSpan RetryInterval
		{
			get { return _RetryInterval; }
			set { _RetryInterval = value; }
		}

		public string RetryErrorRegex
		{
			get { return _RetryErrorRegex; }
			set { _RetryErrorRegex = value; }
		}

		private T WithRetry<T>(Func<T> action)
		{
			// The call goes to Retry.Do with an attempt count of 1 + MaxRetries, so MaxRetries 0
			// gives 1 and 3 gives 4. RetryInterval and RetryErrorRegex are passed on as given.
			return Retry.Do(action, RetryInterval, 1 + MaxRetries, RetryErrorRegex);
		}

		/// <summary>
		/// These methods hide the inherited ones rather than override them. Only calls made through
		/// this type, including every call inside it, get the retry wrapper; a caller holding a
		/// SforceService reference reaches the base methods directly.
		/// </summary>
		public SaveResult[] create(sObject[] sObjects)
		{
			return WithRetry(() => { return base.create(sObjects); });
		}

		public DeleteResult[] delete(string[] ids)
		{
			return WithRetry(() => { return base.delete(ids); });
		}

		public QueryResult query(string queryString)
		{
			return WithRetry(() => { return base.query(queryString); });
		}

		public QueryResult queryAll(string queryString)
		{
			return WithRetry(() => { return base.queryAll(queryString); });
		}

		public QueryResult queryMore(string queryLocator)
		{
			return WithRetry(() => { return base.queryMore(queryLocator); });
		}

		public SaveResult[] update(sObject[] sObjects)
		{
			return WithRetry(() => { return base.update(sObjects); });
		}

		public UpsertResult[] upsert(string externalIDFieldName, sObject[] sObjects)
		{
			return WithRetry(() => { return base.upsert(externalIDFieldName, sObjects); });
		}

		protected override WebRequest GetWebRequest(Uri uri)
		{
			// Each request has keep-alive switched off and is wrapped in GzipWebRequest before the
			// SOAP client uses it.
			HttpWebRequest req = (HttpWebRequest)base.GetWebRequest(uri);
			req.KeepAlive = false;
			return new GzipWebRequest(req);
		}

		// Rest API and multipart upload

		public bool SupportsRestContentVersionUpload { get; internal set; }
		/// <summary>
		/// MultipartUploadSize counts millions of bytes. With the default 30, a 30,000,001-byte
		/// file goes through the REST upload while 30,000,000 bytes stay in the SOAP create; 0
		/// sends every upload through REST.
		/// </summary>
		public int MultipartUploadSize { get; internal set; } = 30;

		private bool RequireUpload(long length)
		{
			return MultipartUploadSize == 0 || length > MultipartUploadSize * 1000L * 1000L;
		}

		private void ValidateContentVersionParameters(sObject contentVersion, Stream stream, long length, bool upload)
		{
			if (contentVersion == null || stream == null)
			{
				throw new ArgumentNullException(contentVersion == null ? "contentVersion" : "stream");
			}
			// The ceiling is 1,999,000,000 bytes (2,000,000,000 minus 1,000,000), and negative
			// lengths are rejected too. A REST upload also needs SupportsRestContentVersionUpload
			// to be set.
			if (length < 0 || length > 2 * 1000 * 1000 * 1000L - 1000000)
			{
				throw new InvalidOperationException("Maximum size of Content Version is around 2 GB.");
			}
			if (upload && !SupportsRestContentVersionUpload)
			{
				throw new InvalidOperationException("Content Version upload not supported by this API version.");
			}
		}

		public SaveResult CreateContentVersion(sObject contentVersion, Stream stream, long length)
		{
			// Large or forced uploads take the REST multipart path; otherwise the bytes are
			// embedded in a SOAP create. A null or empty create result becomes an exception
			// instead of being returned.
			if (RequireUpload(length))
			{
				return UploadContentVersion(contentVersion, stream, length);
			}
			sObject contentVersionCreated = PrepareContentVersion(contentVersion, stream, length);
			SaveResult[] saveResults = create(new sObject[] { contentVersionCreated });
			if (saveResults == null || saveResults.Length == 0 || saveResults[0] == null)
			{
				throw new InvalidOperationException("Content Version blob create call failed.");
			}
			return saveResults[0];
		}

		public sObject PrepareContentVersion(sObject contentVersion, Stream stream, long length)
		{
			// Builds a copy of the record with the stream's next length bytes as base64
			// VersionData, replacing any VersionData element and dropping VersionData from
			// fieldsToNull. It reads in a loop because Read may return fewer bytes than asked, and
			// throws if the stream ends early.
			if (RequireUpload(length))
			{
				throw new InvalidOperationException("Content Version blob not supported in object sObject.");
			}
			ValidateContentVersionParameters(contentVersion, stream, length, false);
			// The int cast cannot overflow, because validation has already capped length at
			// 1,999,000,000, below int.MaxValue.
			byte[] VersionData = new byte[(int)length];
			int offset = 0;
			while (offset < VersionData.Length)
			{
				int read = stream.Read(VersionData, offset, VersionData.Length - offset);
				if (read == 0) throw new EndOfStreamException("End of stream reached prematurely while reading Content Version data.");
				offset += read;
			}
			XmlDocument doc = new XmlDocument();
			XmlElement VersionDataElement = doc.CreateElement("VersionData");
			VersionDataElement.InnerText = Convert.ToBase64String(VersionData);
			List<XmlElement> xmlElements = new List<XmlElement>();
			if (contentVersion.Any != null)
			{
				xmlElements.AddRange(contentVersion.Any.Where(i => i.LocalName != "VersionData"));
			}
			xmlElements.Add(VersionDataElement);
			sObject contentVersionCreated = new sObject() {
				type = "ContentVersion",
				Id = contentVersion.Id,
				Any = xmlElements.ToArray(),
				fieldsToNull = contentVersion.fieldsToNull?.Where(j => j != "VersionData")?.ToArray()
			};
			return contentVersionCreated;
		}

		public SaveResult CreateContentVersion(sObject contentVersion, Stream stream, out long length)
		{
			// A seekable stream sends only what remains after its position, so Length 100 at
			// Position 40 gives 60. A stream without a usable length is first copied to a
			// temporary file in 81,920-byte chunks, with the ceiling checked as it grows. The file
			// is then rewound and sent, and the measured length is returned through the out
			// parameter.
			if (contentVersion == null || stream == null)
			{
				throw new ArgumentNullException(contentVersion == null ? "contentVersion" : "stream");
			}
			long streamLength = -1;
			if (stream.CanSeek)
			{
				try
				{
					streamLength = stream.Length;
				}
				catch (NotSupportedException) { }
			}
			if (streamLength >= 0)
			{
				length = streamLength - stream.Position;
				if (length < 0)
				{
					throw new InvalidOperationException("Position of the stream parameter must be in range from 0 to length of data.");
				}
				return CreateContentVersion(contentVersion, stream, length);
			}
			// Path.GetTempFileName already creates the file, so it is deleted by hand if opening
			// it fails. Once it is open, DeleteOnClose removes it when the using block disposes
			// the stream.
			string path = Path.GetTempFileName();
			FileStream buffer;
			try
			{
				buffer = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 81920, FileOptions.DeleteOnClose | FileOptions.SequentialScan);
			}
			catch
			{
				File.Delete(path);
				throw;
			}
			using (buffer)
			{
				length = 0;
				byte[] data = new byte[81920];
				int read;
				while ((read = stream.Read(data, 0, data.Length)) > 0)
				{
					length += read;
					if (length > 2 * 1000 * 1000 * 1000L - 1000000)
					{
						throw new InvalidOperationException("Maximum size of Content Version is around 2 GB.");
					}
					buffer.Write(data, 0, read);
				}
				buffer.Position = 0;
				return CreateContentVersion(contentVersion, buffer, length);
			}
		}

		public SaveResult UploadContentVersion(sObject contentVersion, Stream stream, long length)
		{
			// Sends one multipart/form-data POST to the REST ContentVersion endpoint: an XML part
			// with the record's fields, then a binary part named VersionData streamed from the
			// input. The body is not buffered, so Content-Length is computed in advance from the
			// preamble, the data length and the epilogue.
			ValidateContentVersionParameters(contentVersion, stream, length, true);

			// Request body (blob and metadata)

			XmlDocument doc = new XmlDocument();
			XmlElement xml = doc.CreateElement("ContentVersion");
			doc.AppendChild(xml);
			if (contentVersion.Any != null)
			{
				foreach (XmlElement x in contentVersion.Any)
				{
					if (x.LocalName == "VersionData") continue;
					XmlNode o = xml.SelectSingleNode(string.Format("/{0}", x.LocalName));
					if (o != null)
					{
						xml.RemoveChild(o);
					}
					xml.AppendChild(doc.ImportNode(x, true));
				}
			}

			// Each name in fieldsToNull is written as an empty element marked xsi:nil="true", the
			// XML way of sending a null value.
			if (contentVersion.fieldsToNull != null)
			{
				foreach (string s in contentVersion.fieldsToNull)
				{
					if (s == "VersionData") continue;
					XmlElement xmlElement = (XmlElement)xml.SelectSingleNode(string.Format("/{0}", s)) ?? (XmlElement)xml.AppendChild(doc.CreateElement(s));
					xmlElement.RemoveAll();
					XmlAttribute xmlAttribute = doc.CreateAttribute("xsi", "nil", "http://www.w3.org/2001/XMLSchema-instance");
					xmlAttribute.Value = "true";
					xmlElement.Attributes.Append(xmlAttribute);
				}
			}

			string pathOnClient = xml.SelectSingleNode("PathOnClient")?.InnerText;
			if (string.IsNullOrEmpty(pathOnClient))
			{
				throw new InvalidOperationException("Field 'PathOnClient' is mandatory for 'ContentVersion' when creating ContentVersion.");
			}
			// Only the last path component of PathOnClient is used, with backslashes treated as
			// separators. CR, LF and double quotes become '_' because the name sits inside a
			// quoted header value; C:\dir\a"b.txt gives a_b.txt.
			string filename = Path.GetFileName(pathOnClient.Replace('\\', '/')).Replace('\r', '_').Replace('\n', '_').Replace('"', '_');
			if (string.IsNullOrEmpty(filename))
			{
				throw new InvalidOperationException("Field 'PathOnClient' contains an invalid filename. ContentVersion upload not possible");
			}

			Uri uri = new Uri(Url);
			// The API version is captured from the SOAP endpoint path (/services/Soap/, optionally
			// u/ or c/, then digits.digits). It is reused for the REST URL on the same host, so
			// both calls use the same version.
			Match match = Regex.Match(uri.AbsolutePath, @"/services/Soap/(?:u/|c/)?(\d+\.\d+)", RegexOptions.IgnoreCase);
			if (!match.Success)
			{
				throw new InvalidOperationException("Rest query uri is in a wrong format. ContentVersion upload not possible");
			}

			string contentVersionUrl = string.Concat(uri.GetLeftPart(UriPartial.Authority), "/services/data/v", match.Groups[1].Value, "/sobjects/", "ContentVersion");
			string boundary = string.Concat("--", Guid.NewGuid().ToString("x"));

			// Each part starts with "--" and the boundary value, matching the boundary declared in
			// Content-Type; the epilogue closes with the boundary followed by "--".
			byte[] preambleBytes = Encoding.UTF8.GetBytes(string.Concat(
				"--", boundary,
				"\r\nContent-Type: application/xml\r\n\r\n",
				xml.OuterXml,
				"\r\n--", boundary,
				"\r\nContent-Type: application/octetstream\r\nContent-Disposition: form-data; name=\"VersionData\"; filename=\"", filename,
				"\"\r\n\r\n"
			));
			byte[] epilogueBytes = Encoding.UTF8.GetBytes(string.Concat(
				"\r\n--", boundary, "--\r\n"
			));

			// Sent request

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(contentVersionUrl);
			request.Method = "POST";
			request.ContentType = string.Concat("multipart/form-data; boundary=", boundary);
			request.Accept = "application/xml";
			// The SOAP session id is sent as a bearer token. Redirects, write buffering and
			// keep-alive are off, and the timeout and proxy come from the SOAP client.
			request.Headers[HttpRequestHeader.Authorization] = string.Concat("Bearer ", SessionHeaderValue.sessionId);
			request.ContentLength = preambleBytes.Length + length + epilogueBytes.Length;
			// The whole body, parts included, must also stay within 2,000,000,000 bytes.
			if (request.ContentLength > 2 * 1000 * 1000 * 1000L)
			{
				throw new InvalidOperationException("Maximum size of Content Version is around 2 GB.");
			}
			request.Timeout = Timeout;
			request.ReadWriteTimeout = Timeout;
			request.Proxy = Proxy;
			request.UserAgent = "SFORCE WS TOOLKIT 16.0.4 NET 2.0_WSE_2.0_VISUAL_STUDIO";
			request.AllowAutoRedirect = false;
			request.AllowWriteStreamBuffering = false;
			request.KeepAlive = false;

			try
			{
				// Write request

				using (Stream requestStream = request.GetRequestStream())
				{
					requestStream.Write(preambleBytes, 0, preambleBytes.Length);

					byte[] data = new byte[81920];
					long iLength = length;
					// Copies exactly length bytes in chunks of at most 81,920; a stream that ends
					// early throws instead of sending a short body.
					while (iLength > 0)
					{
						int read = stream.Read(data, 0, (int)Math.Min(data.Length, iLength));
						if (read == 0)
						{
							throw new EndOfStreamException("End of stream reached prematurely while reading Content Version data.");
						}
						requestStream.Write(data, 0, read);
						iLength -= read;
					}

					requestStream.Write(epilogueBytes, 0, epilogueBytes.Length);
				}

				// Parse response

				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (StreamReader sr = new StreamReader(response.GetResponseStream()))
				{
					// The response is parsed as XML, and the new record id is read from the
					// id element under the root.
					XmlDocument docResponse = Utils.LoadXmlDocSafe(sr.ReadToEnd());
					string id = docResponse.SelectSingleNode("/*/id")?.InnerText;
					// A response without an id counts as failure even when the request itself
					// succeeded.
					if (string.IsNullOrEmpty(id))
					{
						throw new InvalidOperationException("ContentVersion record id is missing in rest response");
					}
					return new SaveResult { success = true, id = id };
				}
			}
			catch (WebException ex)
			{
				// A failure without a response is rethrown. An error body holding an Errors/Error
				// list becomes a failed SaveResult, so the caller reports it like a SOAP save
				// error; any other body throws with the status code and text.
				HttpWebResponse response = ex.Response as HttpWebResponse;
				if (response == null) throw;
				using (response)
				using (StreamReader sr = new StreamReader(response.GetResponseStream()))
				{
					string errorText = sr.ReadToEnd();
					Error[] errors = ParseErrors(errorText);
					if (errors == null)
					{
						throw new InvalidOperationException("HTTP Error code: " + (int)response.StatusCode + " TEXT: " + errorText, ex);
					}
					return new SaveResult { success = false, errors = errors };
				}
			}
		}

		private static Error[] ParseErrors(string text)
		{
			// Returns null when the text is not XML or has no /Errors/Error nodes, which lets the
			// caller fall back to the raw text.
			XmlDocument doc;
			try
			{
				doc = Utils.LoadXmlDocSafe(text);
			}
			catch
			{
				return null;
			}
			XmlNodeList nodes = doc.SelectNodes("/Errors/Error");
			if (nodes.Count == 0)
			{
				return null;
			}
			List<Error> errors = new List<Error>();
			foreach (XmlNode node in nodes)
			{
				StatusCode statusCode;
				// errorCode is matched by name against StatusCode, and unknown codes become
				// UNKNOWN_EXCEPTION. A missing message falls back to the whole response text, and
				// empty field names are dropped.
				if (!Enum.TryParse(node.SelectSingleNode("errorCode")?.InnerText, out statusCode))
				{
					statusCode = StatusCode.UNKNOWN_EXCEPTION;
				}
				errors.Add(new Error
				{
					message = node.SelectSingleNode("message")?.InnerText ?? text,
					statusCode = statusCode,
					fields = node.SelectNodes("fields").Cast<XmlNode>().Select(i => i.InnerText).Where(k => !string.IsNullOrEmpty(k)).ToArray()
				});
			}
			return errors.ToArray();
		}
	}
}
