/*
 * Extends ISelectionNode with access to a pipeline component's metadata.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    interface IComponentSelectionNode : ISelectionNode
    {
        IDTSComponentMetaData90 ComponentMetaData { get; }
    }
}
