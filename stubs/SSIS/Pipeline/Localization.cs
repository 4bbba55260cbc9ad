// Stand-in for SSIS: the pipeline's localization namespace, which the code imports and takes nothing from.
namespace Microsoft.SqlServer.Dts.Pipeline.Localization
{
    internal static class NamespaceMarker { }
}
