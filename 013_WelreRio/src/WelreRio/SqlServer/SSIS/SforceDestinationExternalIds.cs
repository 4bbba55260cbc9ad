using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Type converter of the destination's ExternalId property: the name of the external id field, typed as text.
	/// </summary>
	public sealed class ExternalIdsDescriptor : StringConverter
	{
	}
}
