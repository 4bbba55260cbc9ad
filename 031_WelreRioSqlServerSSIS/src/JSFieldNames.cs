namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Keys of a parameter definition in a script (the parameter object and its editor object).
	/// </summary>
	internal static class JSFieldNames
	{
		public const string Category = JavaScriptConst.ParameterCategoryProperty;
		public const string Description = JavaScriptConst.ParameterDescriptionProperty;
		public const string DefaultValue = JavaScriptConst.ParameterDefaultProperty;
		public const string Validate = JavaScriptConst.ParameterValidateProperty;
		public const string Order = JavaScriptConst.ParameterOrderProperty;
		public const string Value = JavaScriptConst.ParameterValueProperty;
		public const string Type = JavaScriptConst.ParameterTypeProperty;
		public const string Dependencies = JavaScriptConst.ParameterDependsProperty;
		public const string Options = JavaScriptConst.ParameterValuesProperty;
		public const string Caption = JavaScriptConst.ParameterTextEditorTitleProperty;
		public const string AllowNew = JavaScriptConst.ParameterFileLocalSaveProperty;
		public const string Required = "required";
		public const string NonEssential = "nonEssential";
		public const string Status = "status";
		public const string ReadOnly = "readOnly";
		public const string SourceEnforced = "sourceEnforced";
		public const string Folder = "folder";
	}

	/// <summary>
	/// Values of a parameter definition: the editor types a script names and the prefix of the
	/// hidden auxiliary properties the editors read their choices from.
	/// </summary>
	internal static class JSFieldValues
	{
		public const string PropertyPrefix = JavaScriptConst.AuxiliaryPropertyPrefix;

		public static class Editors
		{
			public const string Connection = JavaScriptConst.TypeConnection;
			public const string Variable = JavaScriptConst.TypeVariable;
			public const string List = JavaScriptConst.TypeList;
			public const string LinkedTask = JavaScriptConst.TypeTask;
			public const string LinkedComponent = JavaScriptConst.TypeComponent;
			public const string TextDialog = JavaScriptConst.TypeTextEditor;
			public const string LocalBrowser = JavaScriptConst.TypeFileLocal;
			public const string BrowseForFolder = JavaScriptConst.TypeFolderLocal;
			public const string BrowseForFTPFile = JavaScriptConst.TypeFileRemote;
			public const string BrowseForFTPFolder = JavaScriptConst.TypeFolderRemote;
			public const string BrowseForFTP = JavaScriptConst.TypeMixedRemote;
			public const string RegularExpression = JavaScriptConst.TypeRegularExpression;
			public const string FleeExpression = "expression";
			public const string FleeFilterExpression = "filter-expression";
		}
	}
}
