// The SharePoint source's CAML editor helper (in no part), written from its callers: the source's general page fills
// the CAML designer's field list with the list's fields, which the source reads over the editor's connections.
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    internal static class CamlEditor
    {
        internal static ArrayList GetListFields(SharePointSource source, IDTSComponentMetaData100 componentMetadata, Connections connections)
        {
            UtilsUI.AcquireConnections(componentMetadata, connections);
            try
            {
                source.AcquireConnections(null);
                try
                {
                    return source.GetListFields();
                }
                finally
                {
                    source.ReleaseConnections();
                }
            }
            finally
            {
                UtilsUI.ReleaseConnections(false, componentMetadata);
            }
        }
    }
}
