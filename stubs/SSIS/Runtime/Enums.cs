// Stand-in for SSIS: runtime enumerations.
namespace Microsoft.SqlServer.Dts.Runtime
{
    public enum DTSExecResult { Success = 0, Failure = 1, Completion = 2, Canceled = 3 }
    public enum DTSExecStatus { None = 0, Validating = 1, Executing = 2, Suspended = 3, Completed = 4, Abend = 5 }
    public enum DTSLogEntryFrequency { Occasional = 0, Consistent = 1, Proportional = 2, Rare = 3, Occasionally = 4, UsuallyNot = 5 }
    public enum DTSPackageType { Default = 0, DTSWizard = 1, DTSDesigner = 2, SQLReplication = 3, DTSDesigner100 = 5, SQLDBMaint = 6 }
    public enum DTSProtectionLevel { DontSaveSensitive = 0, EncryptSensitiveWithUserKey = 1, EncryptSensitiveWithPassword = 2, EncryptAllWithPassword = 3, EncryptAllWithUserKey = 4, ServerStorage = 5 }
    public enum DTSForcedExecResult { None = -1, Success = 0, Failure = 1, Completion = 2 }
    public enum DTSTransactionOption { NotSupported = 0, Supported = 1, Required = 2 }
    public enum DTSPrecedenceEvalOp { Expression = 1, Constraint = 2, ExpressionAndConstraint = 3, ExpressionOrConstraint = 4 }
    public enum DTSFileConnectionUsageType { FileExists = 0, CreateFile = 1, FolderExists = 2, CreateFolder = 3 }
    public enum DTSPersistenceFormat { XML = 0, Binary = 1 }
    /// <summary>Creation names of the stock connection manager kinds.</summary>
    public static class DTSConnectionType
    {
        public const string FILE = "FILE";
        public const string FLATFILE = "FLATFILE";
        public const string OLEDB = "OLEDB";
        public const string ADONET = "ADO.NET";
        public const string HTTP = "HTTP";
        public const string FTP = "FTP";
        public const string SMTP = "SMTP";
    }
    public enum DTSConnectionManagerScope { Package = 0, Project = 1 }
    /// <summary>The stock kinds of connection manager a designer inserts (DtsConvert.GetExtendedInsertionString).</summary>
    public enum ConnectionManagerCategories { File = 0 }
    public enum DTSLoggingMode { UseParentSetting = 0, Enabled = 1, Disabled = 2 }
    public enum DTSPriorityClass { Default = 0, Idle = 1, BelowNormal = 2, Normal = 3, AboveNormal = 4, High = 5 }
    public enum DTSPropertyKind { Other = 0, VariableReadOnly = 1, VariableReadWrite = 2, Connection = 3, Sensitive = 4 }
    public enum DTSTargetServerVersion { SQLServer2012 = 110, SQLServer2014 = 120, SQLServer2016 = 130, SQLServer2017 = 140, SQLServer2019 = 150 }
    public enum DTSBreakpointHitTest { Always = 0, Equal = 1, GreaterOrEqual = 2, MultipleOf = 3 }
}
