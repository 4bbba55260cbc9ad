/*
 * Gives one shared access point to a downloaded set of REST configurations. A
 * HostedArtifactsDownloader keeps a local cache folder up to date from an archive, and the methods
 * here list the cached configurations and read their text. Each configuration is a subfolder of
 * that cache.
 */
using System.IO;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class RestConfigurationsDownloader
    {
        private HostedArtifactsDownloader configurationDownloader;

        public RestConfigurationsDownloader()
        {
            configurationDownloader = new HostedArtifactsDownloader(new HostedArtifactsDownloader.ArtifactsSettings
            {
                BaseUrl = @"https://downloads.example/rest/",
                ArtifactsFileName = @"RestConfigurations.zip",
                LocalFolderName = @"RestConfigurations"
            });
        }

        /// <summary>
        /// Created once, when the type is first used, and shared with its downloader by every
        /// caller.
        /// </summary>
        private static readonly RestConfigurationsDownloader instance = new RestConfigurationsDownloader();

        public static RestConfigurationsDownloader Instance
        {
            get { return instance; }
        }

        public bool CacheNeedsUpdate
        {
            get
            {
                return configurationDownloader.CacheNeedsUpdate;
            }
        }

        public void UpdateConfigurationsCacheIfNecessary()
        {
            configurationDownloader.UpdateCacheIfNecessary();
        }

        public string[] GetNamesOfCachedConfigurations()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(configurationDownloader.CacheFolder);
            if (!directoryInfo.Exists)
                return new string[0];

            // The names are sorted, so listings come out in the same order every time.
            return directoryInfo.GetDirectories().Select((directory) => directory.Name).OrderBy((name) => name).ToArray();
        }

        public string GetCachedConfigurationContent(string name)
        {
            // The name must be an existing subfolder, because Directory.GetFiles throws otherwise.
            // If several files match, the first one returned is read, and null means none matched.
            string configurationSimpleFileName = Directory.GetFiles(Path.Combine(configurationDownloader.CacheFolder, name), @"*.config.simple").FirstOrDefault();
            if (configurationSimpleFileName == null)
                return null;

            return File.ReadAllText(configurationSimpleFileName);
        }
    }
}
