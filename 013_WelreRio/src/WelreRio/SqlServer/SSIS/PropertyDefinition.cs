/*
 * A plain holder for one named property value, with a hidden flag and a description that starts
 * empty rather than null.
 */
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{Name} ({IsHidden})")]
    internal sealed class PropertyDefinition
    {
        public string Name;
        public object Value;
        public bool IsHidden;
        public string Description = string.Empty;

        public PropertyDefinition()
        {
        }
    }
}
