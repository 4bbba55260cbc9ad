/*
 * Named setting keys and default values for the sort component, held as compile-time constants
 * with no logic of their own.
 */
namespace WelreRio.SortPlus
{
    class Consts
    {
        /// <summary>
        /// Each key string is spelled the same as its constant's name.
        /// </summary>
        public const string RemoveDuplicateEntries = "RemoveDuplicateEntries";
        public const string MaxMemoryAllowed = "MaxMemoryAllowed";
        public const string MaxThreadsAllowed = "MaxThreadsAllowed";
        public const string TempFilesFolder = "TempFilesFolder";
        public const string LoggingLevel = "LoggingLevel";
        public const string MaxParallelOffloads = "MaxParallelOffloads";
        public const string BlobColumnsMaxBytes = "BlobColumnsMaxBytes";

        /// <summary>
        /// These defaults are const, so their values are copied into calling code at build time,
        /// and changing one means rebuilding those callers.
        /// </summary>
        public const int DefaultMaxMemory = 64;
        public const int DefaultMaxThreads = -1;
        public const bool DefaultDuplicate = false;
        public const string DefaultTempFolder = null;
        public const long DefaultBlobColumnsMaxBytes = 4096;
        public const int DefaultIOBufferSize = 4096;
        
        public const string CachePath = "SortPlus";
    }
}
