// Stand-in for SSIS: the attributes that mark tasks, connection managers, enumerators and log providers.
using System;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public abstract class DtsLocalizableAttribute : Attribute
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string UITypeName { get; set; }
        public string IconResource { get; set; }
        public string HelpKeyword { get; set; }
        public string HelpCollection { get; set; }
        public object LocalizationType { get; set; }
        public int SamplesTag { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsTaskAttribute : DtsLocalizableAttribute
    {
        public string TaskType { get; set; }
        public string TaskContact { get; set; }
        public DTSProductLevel RequiredProductLevel { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsConnectionAttribute : DtsLocalizableAttribute
    {
        public string ConnectionType { get; set; }
        public string ConnectionContact { get; set; }
    }

    /// <summary>The connection type that the designer's Amazon S3 editor offers its connection lists.</summary>
    public static class DtsConnection
    {
        public const string CreationName = "AMAZON.S3";
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsLogProviderAttribute : DtsLocalizableAttribute
    {
        public string LogProviderType { get; set; }
        public string LogProviderContact { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DtsForEachEnumeratorAttribute : DtsLocalizableAttribute
    {
        public string ForEachEnumeratorContact { get; set; }
    }

    public enum DTSProductLevel { None = 0, Workstation = 10, Standard = 20, Enterprise = 30 }
}
