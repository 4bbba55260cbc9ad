/*
 * Singleton wrapper around a HostedArtifactsDownloader that is set up with a base address, an
 * artifacts file name and a local folder name for REST configurations. It passes on the cache
 * refresh check and update, and reads the cached configurations back from disk. Each cached
 * configuration is a subfolder of the cache folder, listed by name in sorted order.
 */
using System.Linq;
using System.IO.Compression;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class RestConfigurationsDownloader
	{
		private HostedArtifactsDownloader m_restConfigurationsDownloader;

		public RestConfigurationsDownloader()
		{
			m_restConfigurationsDownloader = new HostedArtifactsDownloader(new HostedArtifactsDownloader.ArtifactsSettings()
			{
				BaseUrl = "https://install.example/ssis_plus/2017+/connectors/rest/",
				ArtifactsFileName = "restconfigs.json",
				LocalFolderName = "CZRestConfigs"
			});
		}
		private static readonly RestConfigurationsDownloader m_instance = new RestConfigurationsDownloader();
		public static RestConfigurationsDownloader Instance { get { return m_instance; } }

		public bool CacheNeedsUpdate { get { return m_restConfigurationsDownloader.CacheNeedsUpdate; } }
		public void UpdateConfigurationsCacheIfNecessary()
		{
			m_restConfigurationsDownloader.UpdateCacheIfNecessary();
		}
		public string[] GetNamesOfCachedConfigurations()
		{
			DirectoryInfo di = new DirectoryInfo(m_restConfigurationsDownloader.CacheFolder);
			if (!di.Exists)
				return new string[0];
			return di.GetDirectories().Select(a => a.Name).OrderBy(a => a).ToArray();
		}
		public string GetCachedConfigurationContent(string name)
		{
			// Returns null when the named subfolder holds no .xml file; if it holds several, the
			// first one Directory.GetFiles returns is used.
			var filename = Directory.GetFiles(Path.Combine(m_restConfigurationsDownloader.CacheFolder, name), "*.xml").FirstOrDefault();
			if (filename == null)
				return null;
			return File.ReadAllText(filename);
		}
	}
}
