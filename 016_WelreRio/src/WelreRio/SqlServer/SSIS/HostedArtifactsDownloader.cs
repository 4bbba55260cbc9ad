/*
 * Keeps a local cache folder of artifacts in step with a remote zip, which a JSON metadata file
 * describes. UpdateCacheIfNecessary holds a lock and acts only when the cache is empty or at least
 * two hours have passed since the last check. It then fetches the metadata and compares its crc32
 * with the locally saved copy. When that copy is missing or differs, it downloads and extracts the
 * zip into a random temp folder and then replaces the whole cache folder with that folder.
 */
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using Microsoft.VisualBasic.Devices;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace WelreRio.SqlServer.SSIS
{
    public class HostedArtifactsDownloader
    {
        public class ArtifactsSettings
        {
            public string BaseUrl = @"https://download.welrerio.com/sdk/pull/CZDAAS/";
            public string ArtifactsFileName = @"CZDAAS2016";
            public string LocalFolderName = @"CZDAAS2016";
        }

        public class ArtifactsZipInfo
        {
            public string crc32 { get; set; }
            public DateTime last_update { get; set; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue, so the first check is always due.
        /// </summary>
        private DateTime _lastArtifactResolveTime;
        /// <summary>
        /// Static, so all instances share the same two-hour interval.
        /// </summary>
        private readonly static TimeSpan _artifactUpdateFrequency = TimeSpan.FromHours(2);

        private readonly ArtifactsSettings _settings;

        private readonly object _lock = new object();

        public HostedArtifactsDownloader(ArtifactsSettings settings)
        {
            _settings = settings;
        }

        public string JsonFileName => _settings.ArtifactsFileName + ".json";

        public string ZipFileName => _settings.ArtifactsFileName + ".zip";

        public string JsonMetadataUrl => _settings.BaseUrl + JsonFileName;

        public string ZipUrl => _settings.BaseUrl + ZipFileName;

        public string CacheFolder => Path.Combine(Utils.AppSettingsFolder, _settings.LocalFolderName);

        public bool CacheNeedsUpdate => CacheFolderEmpty() || TimeToResolveArtifacts();

        private string LocalJsonFile()
        {
            return Path.Combine(CacheFolder, JsonFileName);
        }

        private bool CacheFolderEmpty()
        {
            var dirInfo = new DirectoryInfo(CacheFolder);
            return !dirInfo.Exists || !dirInfo.GetFileSystemInfos().Any();
        }

        private bool TimeToResolveArtifacts()
        {
            return _artifactUpdateFrequency <= DateTime.UtcNow - _lastArtifactResolveTime;
        }

        public void UpdateCacheIfNecessary()
        {
            lock (_lock)
            {
                if (!CacheNeedsUpdate)
                    return;

                ArtifactsZipInfo zipInfo = FetchArtifactsInfo();

                if (NewArtifacts(zipInfo))
                {
                    // A random name under the temp folder, with LocalFolderName nested inside,
                    // keeps each run's staging folder separate.
                    string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    tempPath = Path.Combine(tempPath, _settings.LocalFolderName);
                    Directory.CreateDirectory(tempPath);

                    // The metadata is written beside the extracted files so that, after the move,
                    // NewArtifacts can compare against it on the next check.
                    File.WriteAllText(Path.Combine(tempPath, JsonFileName), JsonMapper.ToJson(zipInfo));

                    string zipDestination = Path.Combine(tempPath, ZipFileName);
                    new WebClient().DownloadFile(new Uri(ZipUrl), zipDestination);
                    // Extraction goes into the same folder, so the downloaded zip itself is moved
                    // into the cache along with its contents.
                    new FastZip().ExtractZip(zipDestination, tempPath, null);

                    // The old cache is removed and recreated empty before the move, which
                    // overwrites any remaining files.
                    Utils.DeleteFolderWithRetry(CacheFolder, 3, 500);
                    Directory.CreateDirectory(CacheFolder);

                    new Computer().FileSystem.MoveDirectory(tempPath, CacheFolder, true);
                }

                // Reached only when nothing above threw, so a failed download leaves the old time
                // in place and the next call tries again.
                _lastArtifactResolveTime = DateTime.UtcNow;
            }
        }

        private bool NewArtifacts(ArtifactsZipInfo info)
        {
            ArtifactsZipInfo local = GetLocalArtifactsInfo();

            if (local == null)
                return true;

            // Only the checksum decides; last_update is never compared.
            return info.crc32 != local.crc32;
        }

        private ArtifactsZipInfo FetchArtifactsInfo()
        {
            return JsonMapper.ToObject<ArtifactsZipInfo>(new WebClient().DownloadString(JsonMetadataUrl));
        }

        private ArtifactsZipInfo GetLocalArtifactsInfo()
        {
            if (!File.Exists(LocalJsonFile()))
                return null;

            return JsonMapper.ToObject<ArtifactsZipInfo>(File.ReadAllText(LocalJsonFile()));
        }
    }
}
