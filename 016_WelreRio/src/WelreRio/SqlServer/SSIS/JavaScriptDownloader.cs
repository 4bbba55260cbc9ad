/*
 * Keeps a local cache of hosted script files for each script kind: tasks, sources, destinations
 * and transformations. The constructor turns the kind into a file and folder name and passes those
 * settings to HostedArtifactsDownloader, which owns the cache folder and the update logic. Callers
 * refresh with UpdateScriptsCacheIfNecessary and then list and read scripts from CacheFolder.
 * Reading never triggers a download. Four static instances cover the four kinds.
 */
using System;
using System.IO;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptDownloader
    {
        private readonly JsScriptType scriptType;
        /// <summary>
        /// This class only reads .js files from the folder this downloader manages.
        /// </summary>
        private readonly HostedArtifactsDownloader scriptDownloader;

        public JavaScriptDownloader(JsScriptType scriptType)
        {
            this.scriptType = scriptType;
            // An enum value not handled by GetScriptTypeName throws ArgumentOutOfRangeException
            // here, so construction fails.
            var fileName = GetScriptTypeName(scriptType);
            this.scriptDownloader = new HostedArtifactsDownloader(new HostedArtifactsDownloader.ArtifactsSettings
            {
                BaseUrl = @"https://www.welrerio.com/ssis/",
                ArtifactsFileName = fileName,
                LocalFolderName = @"JS\" + fileName
            });
        }

        //---------------------------------------------------------------    
        // Static factory data

        public static readonly JavaScriptDownloader Tasks = new JavaScriptDownloader(JsScriptType.Task);
        /// <summary>
        /// These are created when the class is first used, one per kind.
        /// </summary>
        public static readonly JavaScriptDownloader Sources = new JavaScriptDownloader(JsScriptType.Source);
        public static readonly JavaScriptDownloader Destinations = new JavaScriptDownloader(JsScriptType.Destination);
        public static readonly JavaScriptDownloader Transformations = new JavaScriptDownloader(JsScriptType.Transformation);

        //---------------------------------------------------------------    
        // Public    

        public JsScriptType ScriptType { get { return scriptType; } }

        /// <summary>
        /// Passed straight through from the inner downloader.
        /// </summary>
        public bool CacheNeedsUpdate { get { return scriptDownloader.CacheNeedsUpdate; } }

        //---------------------------------------------------------------    
        // Private

        private static string GetScriptTypeName(JsScriptType scriptType)
        {
            switch (scriptType)
            {
                case JsScriptType.Task: return @"tasks";
                case JsScriptType.Source: return @"sources";
                case JsScriptType.Destination: return @"destinations";
                case JsScriptType.Transformation: return @"transformations";
                default: throw new ArgumentOutOfRangeException(@"scriptType", scriptType, null);
            }
        }

        //---------------------------------------------------------------    
        // Public methods
        
        /// <summary>
        /// Checks and validates scripts cache. Updates it if necessary.
        /// </summary>
        public void UpdateScriptsCacheIfNecessary()
        {
            scriptDownloader.UpdateCacheIfNecessary();
        }

        /// <summary>
        /// Returns list of script names.
        /// </summary>
        public string[] GetScriptNames()
        {
            // Lists whatever the cache folder holds right now.
            var dirInfo = new DirectoryInfo(scriptDownloader.CacheFolder);
            if (!dirInfo.Exists)
            {
                // A missing folder gives an empty array, not null.
                return new string[0];
            }
            
            // Only .js files directly in the folder are listed. Names have the extension removed
            // and are sorted with the default string comparer, so GetScriptContent can take them
            // back and add ".js" again.
            return dirInfo.GetFiles("*.js").Select(a => Path.GetFileNameWithoutExtension(a.Name)).OrderBy(a => a).ToArray();
        }

        /// <summary>
        /// Returns script content by script name.
        /// </summary>
        public string GetScriptContent(string jsScriptName)
        {
            var file = Path.Combine(scriptDownloader.CacheFolder, jsScriptName + ".js");
            // A missing file gives null rather than an empty string; otherwise the whole file is
            // read as text.
            return !File.Exists(file) ? null : File.ReadAllText(file);
        }

        /// <summary>
        /// Returns drupal page relative url based on script name.
        /// E.g. for script name "Data Profiler" will return "/ssis/data-profiler".
        /// </summary>
        public static string GetDrupalPage(string jsScriptName)
        {
            // The name is lower-cased with the invariant culture and spaces become dashes, e.g.
            // "Row Count" becomes "row-count" and the result is "/ssis/row-count".
            var drupalScriptName = jsScriptName
                .ToLowerInvariant()
                .Replace(" ", "-")
                .Replace(" - ", string.Empty)
                .Replace("--", "-");
            return @"/ssis/" + drupalScriptName;
        }
    }
}
