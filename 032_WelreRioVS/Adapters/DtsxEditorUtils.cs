using System;

namespace WelreRio.SSISPlus
{
    /// <summary>
    /// The package editor helper the static-columns and output-columns commands call by name; it hands on to the editors'
    /// helper for the active package window.
    /// </summary>
    public class DtsxEditorUtils
    {
        readonly WelreRio.SqlServer.SSIS.DtsxEditorUtils editor;

        public DtsxEditorUtils(IServiceProvider serviceProvider)
        {
            editor = new WelreRio.SqlServer.SSIS.DtsxEditorUtils(serviceProvider);
        }

        /// <summary>True when the selected data flow components have static columns to remove.</summary>
        public bool IsFlatFileSourceAdapter()
        {
            return editor.HasRemoveStaticColumnsCandidates();
        }

        /// <summary>Replaces the selected components' static columns, in one undo step.</summary>
        public void StaticColumns()
        {
            editor.RemoveStaticColumns();
        }

        /// <summary>True when a selected data flow component has outputs to show.</summary>
        public bool CanShowSSISOutputInfo()
        {
            return editor.CanShowSSISOutputInfo();
        }

        /// <summary>Shows the selected components' output columns.</summary>
        public void ShowOutputInfo()
        {
            editor.ShowOutputInfo();
        }

        /// <summary>Shows the selected flat file sources' columns as their connection reads them.</summary>
        public void OutputColumns()
        {
            editor.OutputColumns();
        }
    }
}
