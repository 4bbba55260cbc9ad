/*
 * Keeps a local folder of artifacts in sync with a zip file and a JSON metadata file published
 * under a base URL. UpdateCacheIfNecessary runs under a lock. It checks whether the cache is empty
 * or two hours have passed since the last check, then fetches the remote metadata and compares its
 * crc32 with the copy stored in the cache. Only when they differ, or no local metadata exists,
 * does it download and unpack the zip into a temporary folder and then replace the cache folder
 * with it. The time of the last check is held only in memory, so a new instance checks again on
 * its first call.
 */
using Microsoft.VisualBasic.Devices;
using System;
using System.IO;
using System.Linq;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
	public class HostedArtifactsDownloader
	{
		/// <summary>
		/// Time of the last completed check. It starts at DateTime.MinValue, so the interval counts
		/// as elapsed on the first call.
		/// </summary>
		private DateTime lastUpdateUtc;

		private readonly ArtifactsSettings settings;

		private readonly object syncRoot = new object();

		public string JsonFileName
		{
			get
			{
				return this.settings.ArtifactsFileName + af.S.A.bme(-516247547);
			}
		}

		public string ZipFileName
		{
			get
			{
				return this.settings.ArtifactsFileName + af.S.A.bme(-516247503);
			}
		}

		public string JsonMetadataUrl
		{
			get
			{
				return this.settings.BaseUrl + this.JsonFileName;
			}
		}

		public string ZipUrl
		{
			get
			{
				return this.settings.BaseUrl + this.ZipFileName;
			}
		}

		public string CacheFolder
		{
			get
			{
				return Path.Combine(Utils.AppSettingsFolder, this.settings.LocalFolderName);
			}
		}

		/// <summary>
		/// True when the cache folder is missing or empty, regardless of the interval; otherwise
		/// true only once the interval has passed.
		/// </summary>
		public bool CacheNeedsUpdate
		{
			get
			{
				bool result;
				if (!this.IsCacheEmpty())
				{
					result = this.IsUpdateIntervalElapsed();
				}
				else
				{
					result = true;
				}
				return result;
			}
		}

		private static readonly TimeSpan UpdateInterval = TimeSpan.FromHours(2);

		public HostedArtifactsDownloader(ArtifactsSettings settings)
		{
			this.settings = settings;
		}

		private string GetLocalMetadataPath()
		{
			return Path.Combine(this.CacheFolder, this.JsonFileName);
		}

		private bool IsCacheEmpty()
		{
			var directoryInfo = new DirectoryInfo(this.CacheFolder);
			bool result;
			if (directoryInfo.Exists)
			{
				// Any file or subfolder makes the cache count as non-empty, even one the update
				// did not put there.
				result = !Enumerable.Any<FileSystemInfo>(directoryInfo.GetFileSystemInfos());
			}
			else
			{
				result = true;
			}
			return result;
		}

		private bool IsUpdateIntervalElapsed()
		{
			// Example: last check at 10:00 UTC. At 11:59 the difference is 1:59, below 2:00, so
			// there is no update; at 12:00 the values are equal, which counts as elapsed.
			return HostedArtifactsDownloader.UpdateInterval <= DateTime.UtcNow - this.lastUpdateUtc;
		}

		public void UpdateCacheIfNecessary()
		{
			lock (this.syncRoot)
			{
				if (!this.CacheNeedsUpdate)
				{
					return;
				}
				// A failed download or parse throws out of the method before lastUpdateUtc is set,
				// so the next call tries again.
				ArtifactsZipInfo artifactsZipInfo = this.DownloadRemoteInfo();
				if (this.IsNewerVersion(artifactsZipInfo))
				{
					// Everything is built in a fresh random temp subfolder, so the existing cache
					// stays untouched until the download and extraction have succeeded.
					string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
					tempFolder = Path.Combine(tempFolder, this.settings.LocalFolderName);
					Directory.CreateDirectory(tempFolder);
					// The remote metadata is saved next to the files so that ReadLocalInfo can
					// compare crc32 values on the next check.
					File.WriteAllText(Path.Combine(tempFolder, this.JsonFileName), JsonMapper.ToJson(artifactsZipInfo));
					string zipPath = Path.Combine(tempFolder, this.ZipFileName);
					new WebClient().DownloadFile(new Uri(this.ZipUrl), zipPath);
					new FastZip().ExtractZip(zipPath, tempFolder, null);
					// The old cache is deleted before the move. If the move then fails, the cache
					// is left empty, and CacheNeedsUpdate treats an empty cache as needing an
					// update.
					Utils.DeleteFolderWithRetry(this.CacheFolder, 3, 500);
					Directory.CreateDirectory(this.CacheFolder);
					new Computer().FileSystem.MoveDirectory(tempFolder, this.CacheFolder, true);
				}
				// Also set when the checksums match, so an unchanged remote is not queried again
				// until another interval has passed.
				this.lastUpdateUtc = DateTime.UtcNow;
			}
		}

		private bool IsNewerVersion(ArtifactsZipInfo remoteInfo)
		{
			ArtifactsZipInfo artifactsZipInfo = this.ReadLocalInfo();
			bool result;
			if (artifactsZipInfo != null)
			{
				// Only the checksum string decides; last_update is not compared.
				result = remoteInfo.crc32 != artifactsZipInfo.crc32;
			}
			else
			{
				result = true;
			}
			return result;
		}

		private ArtifactsZipInfo DownloadRemoteInfo()
		{
			return JsonMapper.ToObject<ArtifactsZipInfo>(new WebClient().DownloadString(this.JsonMetadataUrl));
		}

		private ArtifactsZipInfo ReadLocalInfo()
		{
			ArtifactsZipInfo result;
			if (File.Exists(this.GetLocalMetadataPath()))
			{
				result = JsonMapper.ToObject<ArtifactsZipInfo>(File.ReadAllText(this.GetLocalMetadataPath()));
			}
			else
			{
				result = null;
			}
			return result;
		}

		public class ArtifactsSettings
		{
			public string BaseUrl = af.S.A.bme(-516247429);

			public string ArtifactsFileName = af.S.A.bme(-516247522);

			public string LocalFolderName = af.S.A.bme(-516203777);
		}

		/// <summary>
		/// Shape of the metadata JSON; LitJson maps the keys crc32 and last_update onto these
		/// property names.
		/// </summary>
		public class ArtifactsZipInfo
		{
			private string crc32Value;

			private DateTime lastUpdateValue;

			public string crc32
			{
				get
				{
					return this.crc32Value;
				}
				set
				{
					this.crc32Value = value;
				}
			}

			public DateTime last_update
			{
				get
				{
					return this.lastUpdateValue;
				}
				set
				{
					this.lastUpdateValue = value;
				}
			}
		}
	}
}
