namespace Res
{
	[global::System.Diagnostics.DebuggerNonUserCode()]
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	internal sealed class Template
	{
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Template()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("Res.Template", typeof(Template).Assembly);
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

		internal static string ActionExecuteFailed
		{
			get { return ResourceManager.GetString("ActionExecuteFailed", resourceCulture); }
		}

		internal static string CantInitializeNonTask
		{
			get { return ResourceManager.GetString("CantInitializeNonTask", resourceCulture); }
		}

		internal static string ColumnDefaultName_1P
		{
			get { return ResourceManager.GetString("ColumnDefaultName_1P", resourceCulture); }
		}

		internal static string ColumnsTree
		{
			get { return ResourceManager.GetString("ColumnsTree", resourceCulture); }
		}

		internal static string Description
		{
			get { return ResourceManager.GetString("Description", resourceCulture); }
		}

		internal static string DisplayName
		{
			get { return ResourceManager.GetString("DisplayName", resourceCulture); }
		}

		internal static string DuplicateResult
		{
			get { return ResourceManager.GetString("DuplicateResult", resourceCulture); }
		}

		internal static string ExecutingAction
		{
			get { return ResourceManager.GetString("ExecutingAction", resourceCulture); }
		}

		internal static string FailedParseParameter_2P
		{
			get { return ResourceManager.GetString("FailedParseParameter_2P", resourceCulture); }
		}

		internal static string GeneralTab
		{
			get { return ResourceManager.GetString("GeneralTab", resourceCulture); }
		}

		internal static string InputEncodeDescription
		{
			get { return ResourceManager.GetString("InputEncodeDescription", resourceCulture); }
		}

		internal static string InvalidDataNode
		{
			get { return ResourceManager.GetString("InvalidDataNode", resourceCulture); }
		}

		internal static string IsResultDescription
		{
			get { return ResourceManager.GetString("IsResultDescription", resourceCulture); }
		}

		internal static string IsTemplateDescription
		{
			get { return ResourceManager.GetString("IsTemplateDescription", resourceCulture); }
		}

		internal static string LogEntryDesc
		{
			get { return ResourceManager.GetString("LogEntryDesc", resourceCulture); }
		}

		internal static string MustInitializeToTask
		{
			get { return ResourceManager.GetString("MustInitializeToTask", resourceCulture); }
		}

		internal static string ParamDest_1P
		{
			get { return ResourceManager.GetString("ParamDest_1P", resourceCulture); }
		}

		internal static string ParamDestDescription
		{
			get { return ResourceManager.GetString("ParamDestDescription", resourceCulture); }
		}

		internal static string ParamDirect_1P
		{
			get { return ResourceManager.GetString("ParamDirect_1P", resourceCulture); }
		}

		internal static string ParamDirectDescription
		{
			get { return ResourceManager.GetString("ParamDirectDescription", resourceCulture); }
		}

		internal static string ParameterInvalid_1P
		{
			get { return ResourceManager.GetString("ParameterInvalid_1P", resourceCulture); }
		}

		internal static string ParametersCategory
		{
			get { return ResourceManager.GetString("ParametersCategory", resourceCulture); }
		}

		internal static string ParamFile_1P
		{
			get { return ResourceManager.GetString("ParamFile_1P", resourceCulture); }
		}

		internal static string ParamFileDescription
		{
			get { return ResourceManager.GetString("ParamFileDescription", resourceCulture); }
		}

		internal static string ParamType_1P
		{
			get { return ResourceManager.GetString("ParamType_1P", resourceCulture); }
		}

		internal static string ParamTypeDescription
		{
			get { return ResourceManager.GetString("ParamTypeDescription", resourceCulture); }
		}

		internal static string ParamVar_1P
		{
			get { return ResourceManager.GetString("ParamVar_1P", resourceCulture); }
		}

		internal static string ParamVarDescription
		{
			get { return ResourceManager.GetString("ParamVarDescription", resourceCulture); }
		}

		internal static string ReplaceColumn
		{
			get { return ResourceManager.GetString("ReplaceColumn", resourceCulture); }
		}

		internal static string ResultCategory
		{
			get { return ResourceManager.GetString("ResultCategory", resourceCulture); }
		}

		internal static string ResultColumn
		{
			get { return ResourceManager.GetString("ResultColumn", resourceCulture); }
		}

		internal static string ResultDescription
		{
			get { return ResourceManager.GetString("ResultDescription", resourceCulture); }
		}

		internal static string ResultEncodeDescription
		{
			get { return ResourceManager.GetString("ResultEncodeDescription", resourceCulture); }
		}

		internal static string ResultInvalid
		{
			get { return ResourceManager.GetString("ResultInvalid", resourceCulture); }
		}

		internal static string ResultVarDescription
		{
			get { return ResourceManager.GetString("ResultVarDescription", resourceCulture); }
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

		internal static string TemplateCategory
		{
			get { return ResourceManager.GetString("TemplateCategory", resourceCulture); }
		}

		internal static string TemplateColumn
		{
			get { return ResourceManager.GetString("TemplateColumn", resourceCulture); }
		}

		internal static string TemplateDescription
		{
			get { return ResourceManager.GetString("TemplateDescription", resourceCulture); }
		}

		internal static string TemplateFileDescription
		{
			get { return ResourceManager.GetString("TemplateFileDescription", resourceCulture); }
		}

		internal static string TemplateId_1P
		{
			get { return ResourceManager.GetString("TemplateId_1P", resourceCulture); }
		}

		internal static string TemplateInvalid
		{
			get { return ResourceManager.GetString("TemplateInvalid", resourceCulture); }
		}

		internal static string Title
		{
			get { return ResourceManager.GetString("Title", resourceCulture); }
		}

		internal static string VariableNotFound_1P
		{
			get { return ResourceManager.GetString("VariableNotFound_1P", resourceCulture); }
		}

		internal static string VariablesTree
		{
			get { return ResourceManager.GetString("VariablesTree", resourceCulture); }
		}
	}
}
