namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names the metadata updater looks for: the error column, and the designer windows, pages and
	/// controls it refreshes after a metadata change (found by name through reflection).
	/// </summary>
	internal static class Strings
	{
		public const string ErrorColumn_Name = "ErrorColumn";

		public const string SharpExceptionDlg_TypeName = "SharpExceptionDlg";
		public const string SharpExceptionDlg_TitleProperty = "Title";
		public const string SharpExceptionDlg_ShowDialogMethod = "ShowDialog";
		public const string SharpExceptionDlg_ProductTitle = "SSIS+";

		public const string UITypeEditorForm_TypeName = "UITypeEditorForm";
		public const string UITypeEditorForm_PagesFrontControlName = "pgFront";
		public const string UITypeEditorForm_ActivePanelControlName = "pnlActive";
		public const string UITypeEditorForm_TabControl = "tabUi";
		public const string BasePage_TypeName = "BasePage";
		public const string ColumnsPage_Name = "ColumnsPage";

		public const string DtsComponentUIForm_TypeName = "DtsComponentUIForm";
		public const string OutputColumnsPage_TypeName = "OutputColumnsPage";
		public const string InputExternalColumnsPage_TypeName = "InputExternalColumnsPage";
		public const string ExternalColumnsPage_TypeName = "ExternalColumnsPage";
	}
}
