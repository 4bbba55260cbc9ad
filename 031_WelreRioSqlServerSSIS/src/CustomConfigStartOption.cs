/*
 * Six ways to start a custom configuration, from a basic template up to OData.
 */
namespace WelreRio.SqlServer.SSIS
{
	public enum CustomConfigStartOption
	{
		BasicTemplate,
		OpenApiFile,
		WsdlFile,
		GraphQL,
		PreBuildTemplate,
		OData
	}
}
