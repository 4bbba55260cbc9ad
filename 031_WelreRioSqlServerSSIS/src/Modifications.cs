/*
 * Holds the result of merging configuration resources and template fields and renders it as text.
 * Callers set the four name arrays and the conflict-handling mode, then read Description.
 * Description starts with the hint given to the constructor and adds one line for each non-empty
 * array, listing at most three names.
 */
using System;
using System.Linq;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class Modifications
    {
        private readonly string _addedSectionHint;
        /// <summary>
        /// All four arrays start as null and must be set before Description is read, since it calls
        /// Any on each of them.
        /// </summary>
        public string[] ExistingResources = null;
        public string[] ExistingTemplateFields = null;
        public string[] NewlyCreatedResources = null;
        public string[] NewlyCreatedTemplateFields = null;
        public ConfigMergeAction MergeConflictsHandling;

        public Modifications(string addedSectionHint)
        {
            _addedSectionHint = addedSectionHint;
        }

        public string Description
        {
            get
            {
                var builder = new StringBuilder();

                const int elementsToShow = 3;
                const string elementSeparator = ", ";

                Action<string[]> __AppendElements = a =>
                {
                    var count = a.Length;
                    // The label becomes plural for more than one element: one name gives
                    // "resource: a", and four give "resources: a, b, c and 1 more".
                    builder.Append(count > 1 ? "s: " : ": ");
                    builder.AppendLine(count <= elementsToShow
                        ? string.Join(elementSeparator, a.ToArray())
                        : string.Format("{0} and {1} more",
                                        string.Join(elementSeparator, a.Take(elementsToShow).ToArray()),
                                        count - elementsToShow)
                      );
                };


                // The hint and a blank line always come first, even when every array is empty.
                builder.AppendLine(_addedSectionHint);
                builder.AppendLine();

                if (NewlyCreatedResources.Any())
                {
                    builder.Append("Newly created resource");
                    __AppendElements(NewlyCreatedResources);
                }

                if (NewlyCreatedTemplateFields.Any())
                {
                    builder.Append("Newly created template field");
                    __AppendElements(NewlyCreatedTemplateFields);
                }

                if (ExistingResources.Any())
                {
                    // For existing items the label depends on the merge mode; with any other mode
                    // no label is written, and the colon and names follow the previous line
                    // directly.
                    if (MergeConflictsHandling == ConfigMergeAction.AddNewReplaceExisting)
                    {
                        builder.Append("Existing resource");
                    }
                    else if (MergeConflictsHandling == ConfigMergeAction.AddNewSkipExisting)
                    {
                        builder.Append("Existing resource ignored");
                    }

                    __AppendElements(ExistingResources);
                }


                if (ExistingTemplateFields.Any())
                {
                    if (MergeConflictsHandling == ConfigMergeAction.AddNewReplaceExisting)
                    {
                        builder.Append("Existing template field");
                    }
                    else if (MergeConflictsHandling == ConfigMergeAction.AddNewSkipExisting)
                    {
                        builder.Append("Existing template field ignored");
                    }

                    __AppendElements(ExistingTemplateFields);
                }

                return builder.ToString();
            }
        }
    }
}
