namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class DBPartitions {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DBPartitions() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.DBPartitions", typeof(DBPartitions).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActionComplete {
            get {
                return ResourceManager.GetString("ActionComplete", resourceCulture);
            }
        }

        internal static string ActionExecuteFailed {
            get {
                return ResourceManager.GetString("ActionExecuteFailed", resourceCulture);
            }
        }

        internal static string ActionInvalid {
            get {
                return ResourceManager.GetString("ActionInvalid", resourceCulture);
            }
        }

        internal static string ErrInvalidPartitionKey_1P {
            get {
                return ResourceManager.GetString("ErrInvalidPartitionKey_1P", resourceCulture);
            }
        }

        internal static string ExecutingAction_1P {
            get {
                return ResourceManager.GetString("ExecutingAction_1P", resourceCulture);
            }
        }

        internal static string GranularityInvalid {
            get {
                return ResourceManager.GetString("GranularityInvalid", resourceCulture);
            }
        }

        internal static string LogCopiedPartitionData_3P {
            get {
                return ResourceManager.GetString("LogCopiedPartitionData_3P", resourceCulture);
            }
        }

        internal static string LogCreatedConstraints_3P {
            get {
                return ResourceManager.GetString("LogCreatedConstraints_3P", resourceCulture);
            }
        }

        internal static string LogCreatedMergedPartition {
            get {
                return ResourceManager.GetString("LogCreatedMergedPartition", resourceCulture);
            }
        }

        internal static string LogEntryDBPartitionsDesc {
            get {
                return ResourceManager.GetString("LogEntryDBPartitionsDesc", resourceCulture);
            }
        }

        internal static string LogExecutedAction_1P {
            get {
                return ResourceManager.GetString("LogExecutedAction_1P", resourceCulture);
            }
        }

        internal static string LogOldPartitionRemoved_1P {
            get {
                return ResourceManager.GetString("LogOldPartitionRemoved_1P", resourceCulture);
            }
        }

        internal static string LogPartitionCreated_1P {
            get {
                return ResourceManager.GetString("LogPartitionCreated_1P", resourceCulture);
            }
        }

        internal static string LogRemovedOldPartitionsRange {
            get {
                return ResourceManager.GetString("LogRemovedOldPartitionsRange", resourceCulture);
            }
        }

        internal static string LogSplitRangePartition_1P {
            get {
                return ResourceManager.GetString("LogSplitRangePartition_1P", resourceCulture);
            }
        }

        internal static string LogSwitchedInMergedPartition {
            get {
                return ResourceManager.GetString("LogSwitchedInMergedPartition", resourceCulture);
            }
        }

        internal static string PartitionKeyInvalid {
            get {
                return ResourceManager.GetString("PartitionKeyInvalid", resourceCulture);
            }
        }

        internal static string PartitionTableInvalid {
            get {
                return ResourceManager.GetString("PartitionTableInvalid", resourceCulture);
            }
        }

        internal static string ResultInvalid {
            get {
                return ResourceManager.GetString("ResultInvalid", resourceCulture);
            }
        }

        internal static string TargetTableInvalid {
            get {
                return ResourceManager.GetString("TargetTableInvalid", resourceCulture);
            }
        }

        internal static string Task {
            get {
                return ResourceManager.GetString("Task", resourceCulture);
            }
        }

        internal static string TaskDescription {
            get {
                return ResourceManager.GetString("TaskDescription", resourceCulture);
            }
        }

        internal static string UndefinedPartitionKeyNext {
            get {
                return ResourceManager.GetString("UndefinedPartitionKeyNext", resourceCulture);
            }
        }
    }
}
