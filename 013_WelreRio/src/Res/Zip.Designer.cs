namespace Res
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode()]
	internal sealed class Zip
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Zip()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Res.Zip", typeof(Zip).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string ActionComplete
		{
			get { return ResourceManager.GetString("ActionComplete", resourceCulture); }
		}

		internal static string ActionDescription
		{
			get { return ResourceManager.GetString("ActionDescription", resourceCulture); }
		}

		internal static string ActionExecuteFailed
		{
			get { return ResourceManager.GetString("ActionExecuteFailed", resourceCulture); }
		}

		internal static string CantInitializeNonTask
		{
			get { return ResourceManager.GetString("CantInitializeNonTask", resourceCulture); }
		}

		internal static string CompressionLevelDescription
		{
			get { return ResourceManager.GetString("CompressionLevelDescription", resourceCulture); }
		}

		internal static string CompressionLevelInvalid
		{
			get { return ResourceManager.GetString("CompressionLevelInvalid", resourceCulture); }
		}

		internal static string CompressionTypeDescription
		{
			get { return ResourceManager.GetString("CompressionTypeDescription", resourceCulture); }
		}

		internal static string Description
		{
			get { return ResourceManager.GetString("Description", resourceCulture); }
		}

		internal static string EncryptionTypeDescription
		{
			get { return ResourceManager.GetString("EncryptionTypeDescription", resourceCulture); }
		}

		internal static string ExecutingAction_1P
		{
			get { return ResourceManager.GetString("ExecutingAction_1P", resourceCulture); }
		}

		internal static string ExtractFullPathDescription
		{
			get { return ResourceManager.GetString("ExtractFullPathDescription", resourceCulture); }
		}

		internal static string GeneralTab
		{
			get { return ResourceManager.GetString("GeneralTab", resourceCulture); }
		}

		internal static string IncludeSubDescription
		{
			get { return ResourceManager.GetString("IncludeSubDescription", resourceCulture); }
		}

		internal static string IsSourceDescription
		{
			get { return ResourceManager.GetString("IsSourceDescription", resourceCulture); }
		}

		internal static string IsTargetDescription
		{
			get { return ResourceManager.GetString("IsTargetDescription", resourceCulture); }
		}

		internal static string LogCompressedFile_1P
		{
			get { return ResourceManager.GetString("LogCompressedFile_1P", resourceCulture); }
		}

		internal static string LogDecompressedFile_1P
		{
			get { return ResourceManager.GetString("LogDecompressedFile_1P", resourceCulture); }
		}

		internal static string LogEntryDesc
		{
			get { return ResourceManager.GetString("LogEntryDesc", resourceCulture); }
		}

		internal static string LogExecutedAction_1P
		{
			get { return ResourceManager.GetString("LogExecutedAction_1P", resourceCulture); }
		}

		internal static string LogRemovedSource_1P
		{
			get { return ResourceManager.GetString("LogRemovedSource_1P", resourceCulture); }
		}

		internal static string LogSkippedFileOverwrite_1P
		{
			get { return ResourceManager.GetString("LogSkippedFileOverwrite_1P", resourceCulture); }
		}

		internal static string MustInitializeToTask
		{
			get { return ResourceManager.GetString("MustInitializeToTask", resourceCulture); }
		}

		internal static string OverwriteDescription
		{
			get { return ResourceManager.GetString("OverwriteDescription", resourceCulture); }
		}

		internal static string PasswordDescription
		{
			get { return ResourceManager.GetString("PasswordDescription", resourceCulture); }
		}

		internal static string RemoveFileDescription
		{
			get { return ResourceManager.GetString("RemoveFileDescription", resourceCulture); }
		}

		internal static string SelectCompression
		{
			get { return ResourceManager.GetString("SelectCompression", resourceCulture); }
		}

		internal static string SettingsCategory
		{
			get { return ResourceManager.GetString("SettingsCategory", resourceCulture); }
		}

		internal static string SourceCategory
		{
			get { return ResourceManager.GetString("SourceCategory", resourceCulture); }
		}

		internal static string SourceDescription
		{
			get { return ResourceManager.GetString("SourceDescription", resourceCulture); }
		}

		internal static string SourceDlgDescription
		{
			get { return ResourceManager.GetString("SourceDlgDescription", resourceCulture); }
		}

		internal static string SourceInvalid
		{
			get { return ResourceManager.GetString("SourceInvalid", resourceCulture); }
		}

		internal static string SourceVarDescription
		{
			get { return ResourceManager.GetString("SourceVarDescription", resourceCulture); }
		}

		internal static string TargetCategory
		{
			get { return ResourceManager.GetString("TargetCategory", resourceCulture); }
		}

		internal static string TargetDescription
		{
			get { return ResourceManager.GetString("TargetDescription", resourceCulture); }
		}

		internal static string TargetDlgDescription
		{
			get { return ResourceManager.GetString("TargetDlgDescription", resourceCulture); }
		}

		internal static string TargetInvalid
		{
			get { return ResourceManager.GetString("TargetInvalid", resourceCulture); }
		}

		internal static string TargetVarDescription
		{
			get { return ResourceManager.GetString("TargetVarDescription", resourceCulture); }
		}

		internal static string Task
		{
			get { return ResourceManager.GetString("Task", resourceCulture); }
		}

		internal static string TaskDescription
		{
			get { return ResourceManager.GetString("TaskDescription", resourceCulture); }
		}

		internal static global::System.Drawing.Icon TaskIcon
		{
			get { return (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", resourceCulture); }
		}

		internal static string TaskNotInitialized
		{
			get { return ResourceManager.GetString("TaskNotInitialized", resourceCulture); }
		}

		internal static string Title
		{
			get { return ResourceManager.GetString("Title", resourceCulture); }
		}

		internal static string UnnamedTargetStreamError
		{
			get { return ResourceManager.GetString("UnnamedTargetStreamError", resourceCulture); }
		}

		internal static string ZipInvalidDataNode
		{
			get { return ResourceManager.GetString("ZipInvalidDataNode", resourceCulture); }
		}
	
        internal static string BadCompressionType {
            get {
                return ResourceManager.GetString("BadCompressionType", resourceCulture);
            }
        }
    }
}
