// Strongly typed access to the TokenStoreType UI strings and images (Res/TokenStoreType.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class TokenStoreType
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.TokenStoreType", typeof(TokenStoreType).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string File => ResourceManager.GetString("File", Culture);
    }
}
