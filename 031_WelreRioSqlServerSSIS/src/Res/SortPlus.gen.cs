// Strongly typed access to the SortPlus UI strings and images (Res/SortPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class SortPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.SortPlus", typeof(SortPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string BlobColumnsMaxBytesDescription => ResourceManager.GetString("BlobColumnsMaxBytesDescription", Culture);
        internal static string BlobColumnsMaxBytesName => ResourceManager.GetString("BlobColumnsMaxBytesName", Culture);
        internal static string CachePathDescription => ResourceManager.GetString("CachePathDescription", Culture);
        internal static string CachePathName => ResourceManager.GetString("CachePathName", Culture);
        internal static string ErrInvalidBlobColumnsMaxBytes => ResourceManager.GetString("ErrInvalidBlobColumnsMaxBytes", Culture);
        internal static string ErrInvalidMemorySize => ResourceManager.GetString("ErrInvalidMemorySize", Culture);
        internal static string GeneralCategory => ResourceManager.GetString("GeneralCategory", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string MaxMemoryDescription => ResourceManager.GetString("MaxMemoryDescription", Culture);
        internal static string MaxMemoryName => ResourceManager.GetString("MaxMemoryName", Culture);
        internal static string MaxThreadsDescription => ResourceManager.GetString("MaxThreadsDescription", Culture);
        internal static string MaxThreadsName => ResourceManager.GetString("MaxThreadsName", Culture);
        internal static string PerformanceCategory => ResourceManager.GetString("PerformanceCategory", Culture);
        internal static string RemoveDuplicatesDescription => ResourceManager.GetString("RemoveDuplicatesDescription", Culture);
        internal static string RemoveDuplicatesName => ResourceManager.GetString("RemoveDuplicatesName", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}
