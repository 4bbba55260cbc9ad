namespace WelreRio.SqlServer.SSIS
{
    public partial class SortPlus
    {
        // The custom properties of the component (ProvideComponentProperties creates them, the properties below read
        // them). No part holds their names: each name stands for itself.
        private const string RemoveDuplicatesPropName = "RemoveDuplicates";
        private const string MaxMemoryPropName = "MaxMemory";
        private const string MaxThreadsPropName = "MaxThreads";
        private const string CachePathPropName = "CachePath";
        private const string LoggingLevelPropName = "LoggingLevel";
        private const string MaxParallelOffloadsPropName = "MaxParallelOffloads";
        private const string BlobColumnsMaxBytesPropName = "BlobColumnsMaxBytes";
    }
}
