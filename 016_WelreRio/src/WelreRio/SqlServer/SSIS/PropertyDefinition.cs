/*
 * Holds a named value with a hidden flag and a description.
 */
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{Name} ({IsHidden})")]
    sealed class PropertyDefinition
    {
        public string Name;
        public object Value;
        public bool IsHidden;
        public string Description = string.Empty;
    }
}
