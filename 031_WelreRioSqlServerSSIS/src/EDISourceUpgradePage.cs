using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The General page EDISourceUI shows for a source of the older layout (no runtime connection entry):
	/// that layout has no connection to choose, so the page holds no settings of its own.
	/// </summary>
	internal sealed class EDISourceUpgradePage : BaseDataFlowComponentPage
	{
	}
}
