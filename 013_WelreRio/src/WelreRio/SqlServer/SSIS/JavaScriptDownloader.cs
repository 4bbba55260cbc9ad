/*
 * Lists and reads the JavaScript files of one script category from a local cache that a
 * HostedArtifactsDownloader fills from a remote artifacts location. Each category maps to a fixed
 * artifacts name, which also ends the local folder path, and the four static instances cover every
 * category the switch knows. Callers run UpdateScriptsCacheIfNecessary before listing or reading.
 * While the cache folder is missing, listing returns an empty array, and reading returns null when
 * the file is not there.
 */
using System;
using System.IO;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptDownloader
    {
        public static readonly JavaScriptDownloader Tasks = new JavaScriptDownloader(JsScriptType.Task);
        public static readonly JavaScriptDownloader Sources = new JavaScriptDownloader(JsScriptType.Source);
        public static readonly JavaScriptDownloader Destinations = new JavaScriptDownloader(JsScriptType.Destination);
        public static readonly JavaScriptDownloader Transformations = new JavaScriptDownloader(JsScriptType.Transformation);

        readonly JsScriptType _scriptType;
        readonly HostedArtifactsDownloader _jsDownloader;

        public JavaScriptDownloader(JsScriptType scriptType)
        {
            _scriptType = scriptType;
            string artifactsFileName = GetArtifactsFileName(scriptType);
            HostedArtifactsDownloader.ArtifactsSettings settings = new HostedArtifactsDownloader.ArtifactsSettings
            {
                BaseUrl = "https://www.vendor.example/sites/default/files/file/ssisplus/",
                ArtifactsFileName = artifactsFileName,
                LocalFolderName = @"Adapters\SSIS\Auto\" + artifactsFileName
            };
            _jsDownloader = new HostedArtifactsDownloader(settings);
        }

        public JsScriptType ScriptType
        {
            get { return _scriptType; }
        }

        public bool CacheNeedsUpdate
        {
            get { return _jsDownloader.CacheNeedsUpdate; }
        }

        static string GetArtifactsFileName(JsScriptType type)
        {
            switch (type)
            {
                case JsScriptType.Task:
                    return "js-tasks";
                case JsScriptType.Source:
                    return "js-data-flow-sources";
                case JsScriptType.Destination:
                    return "js-data-flow-destinations";
                case JsScriptType.Transformation:
                    return "js-data-flow-transformations";
                default:
                    // Any other value, such as one cast from an integer, throws here, so the
                    // constructor throws for it too.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public void UpdateScriptsCacheIfNecessary()
        {
            _jsDownloader.UpdateCacheIfNecessary();
        }

        public string[] GetScriptNames()
        {
            var dir = new DirectoryInfo(_jsDownloader.CacheFolder);
            // A missing cache folder is not an error; the result is an empty array.
            if (!dir.Exists)
                return new string[0];

            // Only .js files directly in the folder are listed, by name without extension, and
            // sorted with the default string comparer. For example, report.js becomes report.
            return dir
                .GetFiles("*.js")
                .Select(a => Path.GetFileNameWithoutExtension(a.Name))
                .OrderBy(a => a)
                .ToArray();
        }

        public string GetScriptContent(string jsScriptName)
        {
            var jsScriptLocalPath = Path.Combine(_jsDownloader.CacheFolder, jsScriptName + ".js");
            // The name is expected without extension, as GetScriptNames returns it. A missing file
            // gives null rather than an exception.
            if (!File.Exists(jsScriptLocalPath))
                return null;

            return File.ReadAllText(jsScriptLocalPath);
        }

        public static string GetDrupalPage(string jsScriptName)
        {
            // Order matters here: lowercasing first lets the .javascript removal match any casing.
            // For example, My_Task.JavaScript becomes my_task.javascript, then my task.javascript,
            // then my task, and finally my-task.
            string UrlCapsName = jsScriptName
                .ToLowerInvariant()
                .Replace("_", " ")
                .Replace(".javascript", string.Empty)
                .Replace(" ", "-");

            return "https://www.vendor.example/ssis/javascript/" + UrlCapsName;
        }
    }
}
