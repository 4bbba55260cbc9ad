using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Res
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [DebuggerNonUserCode]
  internal sealed class SforceSource
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SforceSource()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SforceSource).FullName, typeof(SforceSource).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string BatchSizeDescription { get { return ResourceManager.GetString("BatchSizeDescription", resourceCulture); } }

    internal static string BulkStatementNotSupported_1P { get { return ResourceManager.GetString("BulkStatementNotSupported_1P", resourceCulture); } }

    internal static string ConnectionDescription { get { return ResourceManager.GetString("ConnectionDescription", resourceCulture); } }

    internal static string Description { get { return ResourceManager.GetString("Description", resourceCulture); } }

    internal static string DescriptionUI { get { return ResourceManager.GetString("DescriptionUI", resourceCulture); } }

    internal static string DisplayName { get { return ResourceManager.GetString("DisplayName", resourceCulture); } }

    internal static string FilterDescription { get { return ResourceManager.GetString("FilterDescription", resourceCulture); } }

    internal static string GeneralTab { get { return ResourceManager.GetString("GeneralTab", resourceCulture); } }

    internal static string GetTablesNull { get { return ResourceManager.GetString("GetTablesNull", resourceCulture); } }

    internal static string IncludeDeletedDescription { get { return ResourceManager.GetString("IncludeDeletedDescription", resourceCulture); } }

    internal static string InputTypeDescription { get { return ResourceManager.GetString("InputTypeDescription", resourceCulture); } }

    internal static string MissingExtColumn_1P { get { return ResourceManager.GetString("MissingExtColumn_1P", resourceCulture); } }

    internal static string ModeDescription { get { return ResourceManager.GetString("ModeDescription", resourceCulture); } }

    internal static string NoMetadataZeroSoqlResults { get { return ResourceManager.GetString("NoMetadataZeroSoqlResults", resourceCulture); } }

    internal static string ObjectDescription { get { return ResourceManager.GetString("ObjectDescription", resourceCulture); } }

    internal static string ObjectNotSpecified { get { return ResourceManager.GetString("ObjectNotSpecified", resourceCulture); } }

    internal static string OutputName { get { return ResourceManager.GetString("OutputName", resourceCulture); } }

    internal static string PKChunkSizeDescription { get { return ResourceManager.GetString("PKChunkSizeDescription", resourceCulture); } }

    internal static string PreviewTab { get { return ResourceManager.GetString("PreviewTab", resourceCulture); } }

    internal static string StatementDescription { get { return ResourceManager.GetString("StatementDescription", resourceCulture); } }

    internal static string StatementNotSpecified { get { return ResourceManager.GetString("StatementNotSpecified", resourceCulture); } }

    internal static string StatementTitle { get { return ResourceManager.GetString("StatementTitle", resourceCulture); } }

    internal static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }
  }

  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  internal sealed class SignatureValidator
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SignatureValidator()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SignatureValidator).FullName, typeof(SignatureValidator).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string ErrBuildingCertificateChainFailed_3P { get { return ResourceManager.GetString("ErrBuildingCertificateChainFailed_3P", resourceCulture); } }

    internal static string ErrCertificateSelfSigned { get { return ResourceManager.GetString("ErrCertificateSelfSigned", resourceCulture); } }

    internal static string ErrCrlCheckFailed_1P { get { return ResourceManager.GetString("ErrCrlCheckFailed_1P", resourceCulture); } }

    internal static string ErrDocumentHasNoFields { get { return ResourceManager.GetString("ErrDocumentHasNoFields", resourceCulture); } }

    internal static string ErrDocumentMissingSignatureField { get { return ResourceManager.GetString("ErrDocumentMissingSignatureField", resourceCulture); } }

    internal static string ErrMissingRequiredSignerEmails { get { return ResourceManager.GetString("ErrMissingRequiredSignerEmails", resourceCulture); } }

    internal static string ErrNoCertificatesFoundForType_1P { get { return ResourceManager.GetString("ErrNoCertificatesFoundForType_1P", resourceCulture); } }

    internal static string ErrOscpCheckFailed { get { return ResourceManager.GetString("ErrOscpCheckFailed", resourceCulture); } }

    internal static string ErrOscpUrlPropertyMissing { get { return ResourceManager.GetString("ErrOscpUrlPropertyMissing", resourceCulture); } }

    internal static string ErrPathNonExistent { get { return ResourceManager.GetString("ErrPathNonExistent", resourceCulture); } }

    internal static string ErrSignatureFieldMissingProperty_1P { get { return ResourceManager.GetString("ErrSignatureFieldMissingProperty_1P", resourceCulture); } }

    internal static string ErrSigVerificationFailed { get { return ResourceManager.GetString("ErrSigVerificationFailed", resourceCulture); } }

    internal static string ErrUnexpectedCrlUrl { get { return ResourceManager.GetString("ErrUnexpectedCrlUrl", resourceCulture); } }
  }

  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [DebuggerNonUserCode]
  internal sealed class SortPlus
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SortPlus()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SortPlus).FullName, typeof(SortPlus).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string AdvancedTab { get { return ResourceManager.GetString("AdvancedTab", resourceCulture); } }

    internal static string Ascending { get { return ResourceManager.GetString("Ascending", resourceCulture); } }

    internal static string BlobColumnsMaxBytesDescription { get { return ResourceManager.GetString("BlobColumnsMaxBytesDescription", resourceCulture); } }

    internal static string BlobColumnsMaxBytesName { get { return ResourceManager.GetString("BlobColumnsMaxBytesName", resourceCulture); } }

    internal static string CachePathDescription { get { return ResourceManager.GetString("CachePathDescription", resourceCulture); } }

    internal static string CachePathName { get { return ResourceManager.GetString("CachePathName", resourceCulture); } }

    internal static string ClusteringCategory { get { return ResourceManager.GetString("ClusteringCategory", resourceCulture); } }

    internal static string ClusterPropDescription { get { return ResourceManager.GetString("ClusterPropDescription", resourceCulture); } }

    internal static string ClusterPropName { get { return ResourceManager.GetString("ClusterPropName", resourceCulture); } }

    internal static string ClustersCountDescription { get { return ResourceManager.GetString("ClustersCountDescription", resourceCulture); } }

    internal static string ClustersCountName { get { return ResourceManager.GetString("ClustersCountName", resourceCulture); } }

    internal static string ColumnsTab { get { return ResourceManager.GetString("ColumnsTab", resourceCulture); } }

    internal static string ComparisonFlags { get { return ResourceManager.GetString("ComparisonFlags", resourceCulture); } }

    internal static string Descending { get { return ResourceManager.GetString("Descending", resourceCulture); } }

    internal static string Description { get { return ResourceManager.GetString("Description", resourceCulture); } }

    internal static string DescriptionUI { get { return ResourceManager.GetString("DescriptionUI", resourceCulture); } }

    internal static string DisplayName { get { return ResourceManager.GetString("DisplayName", resourceCulture); } }

    internal static string EmptyInputName { get { return ResourceManager.GetString("EmptyInputName", resourceCulture); } }

    internal static string ErrAssignAlias { get { return ResourceManager.GetString("ErrAssignAlias", resourceCulture); } }

    internal static string ErrCantAddRemoveOutputs { get { return ResourceManager.GetString("ErrCantAddRemoveOutputs", resourceCulture); } }

    internal static string ErrClusteringSetupMismatch { get { return ResourceManager.GetString("ErrClusteringSetupMismatch", resourceCulture); } }

    internal static string ErrDuplicateOutputColumnNames_1P { get { return ResourceManager.GetString("ErrDuplicateOutputColumnNames_1P", resourceCulture); } }

    internal static string ErrInaccessibleTempFolder { get { return ResourceManager.GetString("ErrInaccessibleTempFolder", resourceCulture); } }

    internal static string ErrIncreasingSortOrderSequence { get { return ResourceManager.GetString("ErrIncreasingSortOrderSequence", resourceCulture); } }

    internal static string ErrInputColumnsCountMismatch_3P { get { return ResourceManager.GetString("ErrInputColumnsCountMismatch_3P", resourceCulture); } }

    internal static string ErrInputColumnsTypeMismatch_2P { get { return ResourceManager.GetString("ErrInputColumnsTypeMismatch_2P", resourceCulture); } }

    internal static string ErrInvalidBlobColumnsMaxBytes { get { return ResourceManager.GetString("ErrInvalidBlobColumnsMaxBytes", resourceCulture); } }

    internal static string ErrInvalidClustersCount { get { return ResourceManager.GetString("ErrInvalidClustersCount", resourceCulture); } }

    internal static string ErrInvalidCurrentRow { get { return ResourceManager.GetString("ErrInvalidCurrentRow", resourceCulture); } }

    internal static string ErrInvalidMemorySize { get { return ResourceManager.GetString("ErrInvalidMemorySize", resourceCulture); } }

    internal static string ErrMissingDataColumns { get { return ResourceManager.GetString("ErrMissingDataColumns", resourceCulture); } }

    internal static string ErrOutputAttached_1P { get { return ResourceManager.GetString("ErrOutputAttached_1P", resourceCulture); } }

    internal static string ErrOutputNotSorted_1P { get { return ResourceManager.GetString("ErrOutputNotSorted_1P", resourceCulture); } }

    internal static string ErrPositiveSortOrderNumbers { get { return ResourceManager.GetString("ErrPositiveSortOrderNumbers", resourceCulture); } }

    internal static string ErrTooManyClusteringCols_1P { get { return ResourceManager.GetString("ErrTooManyClusteringCols_1P", resourceCulture); } }

    internal static string ErrUniqueSortOrderNumbers { get { return ResourceManager.GetString("ErrUniqueSortOrderNumbers", resourceCulture); } }

    internal static string ErrUnsupportedDataType_2P { get { return ResourceManager.GetString("ErrUnsupportedDataType_2P", resourceCulture); } }

    internal static string GeneralCategory { get { return ResourceManager.GetString("GeneralCategory", resourceCulture); } }

    internal static string GeneralTab { get { return ResourceManager.GetString("GeneralTab", resourceCulture); } }

    internal static string InfoThreads_2P { get { return ResourceManager.GetString("InfoThreads_2P", resourceCulture); } }

    internal static string InputColumn { get { return ResourceManager.GetString("InputColumn", resourceCulture); } }

    internal static string InputName_1P { get { return ResourceManager.GetString("InputName_1P", resourceCulture); } }

    internal static string LogBeforeBufferReadMemory { get { return ResourceManager.GetString("LogBeforeBufferReadMemory", resourceCulture); } }

    internal static string LogBufferReadMemory { get { return ResourceManager.GetString("LogBufferReadMemory", resourceCulture); } }

    internal static string LogDataAdded_3P { get { return ResourceManager.GetString("LogDataAdded_3P", resourceCulture); } }

    internal static string LogDataEnded_2P { get { return ResourceManager.GetString("LogDataEnded_2P", resourceCulture); } }

    internal static string LogDataSorted_4P { get { return ResourceManager.GetString("LogDataSorted_4P", resourceCulture); } }

    internal static string LoggingLevelDescription { get { return ResourceManager.GetString("LoggingLevelDescription", resourceCulture); } }

    internal static string LogMemoryAllocation_1P { get { return ResourceManager.GetString("LogMemoryAllocation_1P", resourceCulture); } }

    internal static string LogMemoryReused_2P { get { return ResourceManager.GetString("LogMemoryReused_2P", resourceCulture); } }

    internal static string LogOffloadCached_5P { get { return ResourceManager.GetString("LogOffloadCached_5P", resourceCulture); } }

    internal static string LogOffloadDone_5P { get { return ResourceManager.GetString("LogOffloadDone_5P", resourceCulture); } }

    internal static string LogOffloadPrepared_2P { get { return ResourceManager.GetString("LogOffloadPrepared_2P", resourceCulture); } }

    internal static string LogOffloadRebucket { get { return ResourceManager.GetString("LogOffloadRebucket", resourceCulture); } }

    internal static string LogOffloadStarted_4P { get { return ResourceManager.GetString("LogOffloadStarted_4P", resourceCulture); } }

    internal static string LogOffloadWait_2P { get { return ResourceManager.GetString("LogOffloadWait_2P", resourceCulture); } }

    internal static string LogOutputMemory_1P { get { return ResourceManager.GetString("LogOutputMemory_1P", resourceCulture); } }

    internal static string LogPeakMemory_4P { get { return ResourceManager.GetString("LogPeakMemory_4P", resourceCulture); } }

    internal static string LogProcessInputMemory { get { return ResourceManager.GetString("LogProcessInputMemory", resourceCulture); } }

    internal static string LogRecommendedBufferRows_2P { get { return ResourceManager.GetString("LogRecommendedBufferRows_2P", resourceCulture); } }

    internal static string LogSortBegan_2P { get { return ResourceManager.GetString("LogSortBegan_2P", resourceCulture); } }

    internal static string LogSortCancelled_2P { get { return ResourceManager.GetString("LogSortCancelled_2P", resourceCulture); } }

    internal static string LogSortReset { get { return ResourceManager.GetString("LogSortReset", resourceCulture); } }

    internal static string MappingPropDescription { get { return ResourceManager.GetString("MappingPropDescription", resourceCulture); } }

    internal static string MappingPropName { get { return ResourceManager.GetString("MappingPropName", resourceCulture); } }

    internal static string MaxMemoryDescription { get { return ResourceManager.GetString("MaxMemoryDescription", resourceCulture); } }

    internal static string MaxMemoryName { get { return ResourceManager.GetString("MaxMemoryName", resourceCulture); } }

    internal static string MaxParallelOffloadsDescription { get { return ResourceManager.GetString("MaxParallelOffloadsDescription", resourceCulture); } }

    internal static string MaxThreadsDescription { get { return ResourceManager.GetString("MaxThreadsDescription", resourceCulture); } }

    internal static string MaxThreadsName { get { return ResourceManager.GetString("MaxThreadsName", resourceCulture); } }

    internal static string OutputAlias { get { return ResourceManager.GetString("OutputAlias", resourceCulture); } }

    internal static string OutputName_1P { get { return ResourceManager.GetString("OutputName_1P", resourceCulture); } }

    internal static string PerformanceCategory { get { return ResourceManager.GetString("PerformanceCategory", resourceCulture); } }

    internal static string RedirectUnclusteredDescription { get { return ResourceManager.GetString("RedirectUnclusteredDescription", resourceCulture); } }

    internal static string RedirectUnclusteredName { get { return ResourceManager.GetString("RedirectUnclusteredName", resourceCulture); } }

    internal static string RemoveDuplicatesDescription { get { return ResourceManager.GetString("RemoveDuplicatesDescription", resourceCulture); } }

    internal static string RemoveDuplicatesName { get { return ResourceManager.GetString("RemoveDuplicatesName", resourceCulture); } }

    internal static string SortOrder { get { return ResourceManager.GetString("SortOrder", resourceCulture); } }

    internal static string SortType { get { return ResourceManager.GetString("SortType", resourceCulture); } }

    internal static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }

    internal static string UnclusteredName { get { return ResourceManager.GetString("UnclusteredName", resourceCulture); } }

    internal static string UnknownException { get { return ResourceManager.GetString("UnknownException", resourceCulture); } }

    internal static string UseClusteringDescription { get { return ResourceManager.GetString("UseClusteringDescription", resourceCulture); } }

    internal static string UseClusteringName { get { return ResourceManager.GetString("UseClusteringName", resourceCulture); } }
  }

  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  internal sealed class SpDestination
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SpDestination()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SpDestination).FullName, typeof(SpDestination).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string ActionDescription { get { return ResourceManager.GetString("ActionDescription", resourceCulture); } }

    internal static string BatchSizeDescription { get { return ResourceManager.GetString("BatchSizeDescription", resourceCulture); } }

    internal static string ConnectionDescription { get { return ResourceManager.GetString("ConnectionDescription", resourceCulture); } }

    internal static string Description { get { return ResourceManager.GetString("Description", resourceCulture); } }

    internal static string DescriptionUI { get { return ResourceManager.GetString("DescriptionUI", resourceCulture); } }

    internal static string DisplayName { get { return ResourceManager.GetString("DisplayName", resourceCulture); } }

    internal static string ErrorOutput { get { return ResourceManager.GetString("ErrorOutput", resourceCulture); } }

    internal static string GeneralTab { get { return ResourceManager.GetString("GeneralTab", resourceCulture); } }

    internal static string IdFieldNotFound { get { return ResourceManager.GetString("IdFieldNotFound", resourceCulture); } }

    internal static string IgnoreNullValueDescription { get { return ResourceManager.GetString("IgnoreNullValueDescription", resourceCulture); } }

    internal static string InputName { get { return ResourceManager.GetString("InputName", resourceCulture); } }

    internal static string ListDescription { get { return ResourceManager.GetString("ListDescription", resourceCulture); } }

    internal static string ListNotSpecified { get { return ResourceManager.GetString("ListNotSpecified", resourceCulture); } }

    internal static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }
  }

  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [DebuggerNonUserCode]
  internal sealed class SpSource
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SpSource()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SpSource).FullName, typeof(SpSource).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string BatchSizeDescription { get { return ResourceManager.GetString("BatchSizeDescription", resourceCulture); } }

    internal static string CamlBanner { get { return ResourceManager.GetString("CamlBanner", resourceCulture); } }

    internal static string CamlDescription { get { return ResourceManager.GetString("CamlDescription", resourceCulture); } }

    internal static string ConnectionDescription { get { return ResourceManager.GetString("ConnectionDescription", resourceCulture); } }

    internal static string Description { get { return ResourceManager.GetString("Description", resourceCulture); } }

    internal static string DescriptionUI { get { return ResourceManager.GetString("DescriptionUI", resourceCulture); } }

    internal static string DisplayName { get { return ResourceManager.GetString("DisplayName", resourceCulture); } }

    internal static string GeneralTab { get { return ResourceManager.GetString("GeneralTab", resourceCulture); } }

    internal static string IncludeFolders { get { return ResourceManager.GetString("IncludeFolders", resourceCulture); } }

    internal static string IncludeFoldersDescription { get { return ResourceManager.GetString("IncludeFoldersDescription", resourceCulture); } }

    internal static string IncludeHidden { get { return ResourceManager.GetString("IncludeHidden", resourceCulture); } }

    internal static string IncludeHiddenDescription { get { return ResourceManager.GetString("IncludeHiddenDescription", resourceCulture); } }

    internal static string IsRecursiveDescription { get { return ResourceManager.GetString("IsRecursiveDescription", resourceCulture); } }

    internal static string ListDescription { get { return ResourceManager.GetString("ListDescription", resourceCulture); } }

    internal static string ListNotSpecified { get { return ResourceManager.GetString("ListNotSpecified", resourceCulture); } }

    internal static string OutputName { get { return ResourceManager.GetString("OutputName", resourceCulture); } }

    internal static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }

    internal static string ViewDescription { get { return ResourceManager.GetString("ViewDescription", resourceCulture); } }

    internal static string ViewNotFound_1P { get { return ResourceManager.GetString("ViewNotFound_1P", resourceCulture); } }
  }

  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  internal sealed class SshExec
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal SshExec()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager(typeof(SshExec).FullName, typeof(SshExec).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string ActionComplete { get { return ResourceManager.GetString("ActionComplete", resourceCulture); } }

    internal static string AttemptingToConnectToServer { get { return ResourceManager.GetString("AttemptingToConnectToServer", resourceCulture); } }

    internal static string CantAcquireConnection_1P { get { return ResourceManager.GetString("CantAcquireConnection_1P", resourceCulture); } }

    internal static string CantInitializeNonTask { get { return ResourceManager.GetString("CantInitializeNonTask", resourceCulture); } }

    internal static string CommandDirect { get { return ResourceManager.GetString("CommandDirect", resourceCulture); } }

    internal static string CommandDirectDescription { get { return ResourceManager.GetString("CommandDirectDescription", resourceCulture); } }

    internal static string CommandExecuteFailed { get { return ResourceManager.GetString("CommandExecuteFailed", resourceCulture); } }

    internal static string CommandFile { get { return ResourceManager.GetString("CommandFile", resourceCulture); } }

    internal static string CommandFileDescription { get { return ResourceManager.GetString("CommandFileDescription", resourceCulture); } }

    internal static string CommandInvalid { get { return ResourceManager.GetString("CommandInvalid", resourceCulture); } }

    internal static string CommandTypeDescription { get { return ResourceManager.GetString("CommandTypeDescription", resourceCulture); } }

    internal static string CommandVar { get { return ResourceManager.GetString("CommandVar", resourceCulture); } }

    internal static string CommandVarDescription { get { return ResourceManager.GetString("CommandVarDescription", resourceCulture); } }

    internal static string ConnectionDescription { get { return ResourceManager.GetString("ConnectionDescription", resourceCulture); } }

    internal static string ConnectionInvalid { get { return ResourceManager.GetString("ConnectionInvalid", resourceCulture); } }

    internal static string Description { get { return ResourceManager.GetString("Description", resourceCulture); } }

    internal static string ErrorVarDescription { get { return ResourceManager.GetString("ErrorVarDescription", resourceCulture); } }

    internal static string ExecutingCommand_1P { get { return ResourceManager.GetString("ExecutingCommand_1P", resourceCulture); } }

    internal static string GeneralTab { get { return ResourceManager.GetString("GeneralTab", resourceCulture); } }

    internal static string InvalidDataNode { get { return ResourceManager.GetString("InvalidDataNode", resourceCulture); } }

    internal static string LogEntryDesc { get { return ResourceManager.GetString("LogEntryDesc", resourceCulture); } }

    internal static string MustInitializeToTask { get { return ResourceManager.GetString("MustInitializeToTask", resourceCulture); } }

    internal static string OutputVarDescription { get { return ResourceManager.GetString("OutputVarDescription", resourceCulture); } }

    internal static string SettingsCategory { get { return ResourceManager.GetString("SettingsCategory", resourceCulture); } }

    internal static string StopOnFailDescription { get { return ResourceManager.GetString("StopOnFailDescription", resourceCulture); } }

    internal static string Task { get { return ResourceManager.GetString("Task", resourceCulture); } }

    internal static string TaskDescription { get { return ResourceManager.GetString("TaskDescription", resourceCulture); } }

    internal static Icon TaskIcon { get { return (Icon)ResourceManager.GetObject("TaskIcon", resourceCulture); } }

    internal static string TaskNotInitialized { get { return ResourceManager.GetString("TaskNotInitialized", resourceCulture); } }

    internal static string TextCommandTitle { get { return ResourceManager.GetString("TextCommandTitle", resourceCulture); } }

    internal static string Title { get { return ResourceManager.GetString("Title", resourceCulture); } }
  }
}
