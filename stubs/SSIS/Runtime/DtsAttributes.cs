// Stand-in for SSIS: the attributes that mark tasks, connection managers, components and log providers.
using System;

namespace Microsoft.SqlServer.Dts.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsTaskAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string UITypeName { get; set; }
        public string IconResource { get; set; }
        public string TaskType { get; set; }
        public string TaskContact { get; set; }
        public string HelpKeyword { get; set; }
        public string HelpCollection { get; set; }
        public string LocalizationType { get; set; }
        public bool RequiredProductLevel { get; set; }
        public int SamplesTag { get; set; }
    }
}
