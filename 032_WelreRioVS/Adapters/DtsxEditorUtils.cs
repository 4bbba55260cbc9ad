using System;

namespace WelreRio.SSISPlus
{
    /// <summary>
    /// The package editor helper the static-columns command calls by name; it hands on to the editors'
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
    }
}
