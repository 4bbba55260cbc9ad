/*
 * Holds the outcome of a configuration merge, split into resources and template fields that were
 * newly created and those that already existed, and renders it as a readable summary. The caller
 * fills the public arrays and merge action after construction. Description then writes the
 * constructor's text, a blank line, and one line for each non-empty group. Groups of existing
 * items are prefixed with a label that matches the conflict handling.
 */
using System.Linq;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    sealed class Modifications
    {
        readonly string _description;
        
        /// <summary>
        /// All four arrays must be assigned before Description is read, because Any() is called on
        /// each one; an empty array simply omits its line.
        /// </summary>
        public string[] ExistingResources;
        public string[] ExistingTemplateFields;
        public string[] NewlyCreatedResources;
        public string[] NewlyCreatedTemplateFields;
        public ConfigMergeAction MergeConflictsHandling;

        public Modifications(string config)
        {
            this._description = config;
        }

        public string Description
        {
            get
            {
                var builder = new StringBuilder();
                const int elementsToShow = 3;
                const string elementSeparator = ", ";
                // Picks a singular or plural label by count, then lists up to three names. For
                // example, five names give the first three joined by ", " and passed with 2 into
                // the further-elements format. It is never called with an empty array, because
                // each call is guarded by Any().
                void __AppendElements(string[] array)
                {
                    var count = array.Length;
                    builder.Append(count > 1 ? Res.Report.ChangesMultipleElements : Res.Report.ChangesSingleElement);
                    builder.AppendLine(count <= elementsToShow ? string.Join(elementSeparator, array.ToArray()) : string.Format(Res.Report.ChangesFurtherElements, string.Join(elementSeparator, array.Take(elementsToShow)), count - elementsToShow));
                }

                builder.AppendLine(this._description);
                builder.AppendLine();
                if (NewlyCreatedResources.Any())
                {
                    builder.Append(Res.Report.ChangesNewResources);
                    __AppendElements(NewlyCreatedResources);
                }
                if (NewlyCreatedTemplateFields.Any())
                {
                    builder.Append(Res.Report.ChangesNewFields);
                    __AppendElements(NewlyCreatedTemplateFields);
                }
                if (ExistingResources.Any())
                {
                    // Only the replace and ignore actions add a label here; any other action lists
                    // the existing items with no label before them.
                    if (MergeConflictsHandling == ConfigMergeAction.AddNewReplaceExisting)
                    {
                        builder.Append(Res.Report.ChangesAlteredResourcesReplace);
                    }
                    else if (MergeConflictsHandling == ConfigMergeAction.AddNewIgnoreExisting)
                    {
                        builder.Append(Res.Report.ChangesAlteredResourcesIgnore);
                    }
                    __AppendElements(ExistingResources);
                }
                if (ExistingTemplateFields.Any())
                {
                    if (MergeConflictsHandling == ConfigMergeAction.AddNewReplaceExisting)
                    {
                        builder.Append(Res.Report.ChangesAlteredFieldsReplace);
                    }
                    else if (MergeConflictsHandling == ConfigMergeAction.AddNewIgnoreExisting)
                    {
                        builder.Append(Res.Report.ChangesAlteredFieldsIgnore);
                    }
                    __AppendElements(ExistingTemplateFields);
                }

                return builder.ToString();
            }
        }
    }
}
