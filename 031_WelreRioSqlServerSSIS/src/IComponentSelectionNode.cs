/*
 * A selection node that also exposes the metadata of its pipeline component.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
namespace WelreRio.SqlServer.SSIS
{
	interface IComponentSelectionNode : ISelectionNode
	{
		IDTSComponentMetaData100 ComponentMetaData { get; }
	}
}
