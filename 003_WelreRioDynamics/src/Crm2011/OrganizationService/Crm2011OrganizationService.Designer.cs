namespace WelreRio.Dynamics.Crm2011.OrganizationService
{
    
    
    /// <summary>
    /// Specifies access rights to an object for a user.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccessRights", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    [System.FlagsAttribute()]
    public enum AccessRights : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadAccess = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WriteAccess = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppendAccess = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AppendToAccess = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CreateAccess = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteAccess = 65536,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ShareAccess = 262144,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AssignAccess = 524288,
    }
    
    /// <summary>
    /// The available column types that you can use to define an attribute.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeTypeCode", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum AttributeTypeCode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Boolean = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Customer = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Decimal = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Double = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Integer = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lookup = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Memo = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Money = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Owner = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PartyList = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Picklist = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        State = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Status = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Uniqueidentifier = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CalendarRules = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Virtual = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BigInt = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagedProperty = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EntityName = 20,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="BusinessNotificationParameterType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Crm.Sdk.Messages")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum BusinessNotificationParameterType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attribute = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="BusinessNotificationSeverity", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Crm.Sdk.Messages")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum BusinessNotificationSeverity : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserDefined = 4,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ChangeType", Namespace="http://schemas.microsoft.com/xrm/7.1/Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ChangeType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NewOrUpdated = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RemoveOrDeleted = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ChannelAccessProfilePrivilegeDepth", Namespace="http://schemas.microsoft.com/xrm/8.0")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ChannelAccessProfilePrivilegeDepth : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EntityReference = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ParentEntityReference = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Global = 8,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConcurrencyBehavior", Namespace="http://schemas.microsoft.com/xrm/7.1/Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConcurrencyBehavior : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Default = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IfRowVersionMatches = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AlwaysOverwrite = 2,
    }
    
    /// <summary>
    /// Used in conjunction with a condition, as part of a query filter.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConditionOperator", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum ConditionOperator : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Equal = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqual = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterThan = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessThan = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GreaterEqual = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LessEqual = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Like = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotLike = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        In = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotIn = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Between = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotBetween = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Null = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotNull = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Yesterday = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Today = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tomorrow = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Last7Days = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Next7Days = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastWeek = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThisWeek = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextWeek = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastMonth = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThisMonth = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextMonth = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        On = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnOrBefore = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnOrAfter = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastYear = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThisYear = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextYear = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXHours = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXHours = 32,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXDays = 33,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXDays = 34,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXWeeks = 35,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXWeeks = 36,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXMonths = 37,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXMonths = 38,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXYears = 39,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXYears = 40,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserId = 41,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualUserId = 42,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualBusinessId = 43,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotEqualBusinessId = 44,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChildOf = 45,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mask = 46,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotMask = 47,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MasksSelect = 48,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Contains = 49,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoesNotContain = 50,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserLanguage = 51,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotOn = 52,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXMonths = 53,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BeginsWith = 54,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoesNotBeginWith = 55,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EndsWith = 56,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DoesNotEndWith = 57,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThisFiscalYear = 58,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ThisFiscalPeriod = 59,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextFiscalYear = 60,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextFiscalPeriod = 61,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastFiscalYear = 62,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastFiscalPeriod = 63,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXFiscalYears = 64,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LastXFiscalPeriods = 65,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXFiscalYears = 66,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NextXFiscalPeriods = 67,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InFiscalYear = 68,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InFiscalPeriod = 69,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InFiscalPeriodAndYear = 70,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InOrBeforeFiscalPeriodAndYear = 71,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InOrAfterFiscalPeriodAndYear = 72,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserTeams = 73,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserOrUserTeams = 74,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Under = 75,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotUnder = 76,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnderOrEqual = 77,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Above = 78,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AboveOrEqual = 79,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserOrUserHierarchy = 80,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EqualUserOrUserHierarchyAndTeams = 81,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXYears = 82,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXWeeks = 83,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXDays = 84,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXHours = 85,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OlderThanXMinutes = 86,
    }
    
    /// <summary>
    /// The dependency retrieval depth that should be requested. 
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DependencyDepth", Namespace="http://schemas.microsoft.com/xrm/8.2/Contracts")]
    public enum DependencyDepth : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnDemandWithContext = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnDemandWithoutContext = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnDemandContextOnly = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Offline = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Mobile = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserContext = 6,
    }
    
    /// <summary>
    /// Flags, which can be required depections(except for AttributeDescriptor).
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityFilters", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.FlagsAttribute()]
    public enum EntityFilters : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Entity = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Attributes = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Privileges = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Relationships = 8,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityKeyIndexStatus", Namespace="http://schemas.microsoft.com/xrm/7.1/Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum EntityKeyIndexStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pending = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InProgress = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 3,
    }
    
    /// <summary>
    /// Indicates whether the entity's role is referenced or referencing within the relationship.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityRole", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum EntityRole : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Referencing = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Referenced = 1,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="EntitySource", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum EntitySource : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Account = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Contact = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lead = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityState", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum EntityState : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unchanged = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Created = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Changed = 2,
    }
    
    /// <summary>
    /// The result of dynamic excel process.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExportDynamicToExcelType", Namespace="http://schemas.microsoft.com/xrm/7.1/Contracts")]
    public enum ExportDynamicToExcelType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dynamic = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pivot = 1,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ImeMode", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum ImeMode : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Auto = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Inactive = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disabled = 3,
    }
}
