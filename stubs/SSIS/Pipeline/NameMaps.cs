// Stand-in for SSIS: the map from input or output IDs to their names that script-style components keep.
using System.Collections.Generic;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    public class InputIDToNameMap : Dictionary<int, string> { }
}
