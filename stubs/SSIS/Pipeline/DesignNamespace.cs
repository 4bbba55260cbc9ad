// Stand-in for SSIS: the pipeline designer's namespace (Microsoft.SqlServer.Dts.Pipeline.Design), which runtime components
// name in a using directive while the designer's types stay in the designer stand-in (stubs/SSISDesign).
namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
    internal static class DesignNamespace
    {
    }
}
