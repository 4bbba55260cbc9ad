/*
 * Lets a property grid edit a path property through a modal file or folder browser, returning the
 * chosen path as the new value. EditValue reads the property's LocalBrowserDialogAttribute and
 * routes to EditFile or EditFolder. Both look up the property's owner object so that filter and
 * initial-folder strings can be read by name from other properties on it. A cancelled dialog
 * returns the incoming value unchanged. With IsRelative set and a non-empty initial folder, chosen
 * paths are rewritten relative to that folder, keeping the absolute path if MakeRelativePath
 * throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    sealed class TypedFileNameEditor : UITypeEditor
    {
        private ITypeDescriptorContext context;

        /// <summary>
        /// Gets the editor style used by the EditValue method.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Edits the specified object value using the editor style provided by GetEditStyle.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast assumes the edited property carries LocalBrowserDialogAttribute; IsFileMode
            // alone decides between the file and folder editors.
            LocalBrowserDialogAttribute browserAttribute = (LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)];

            if (browserAttribute.IsFileMode)
                return EditFile(context, provider, value);
            else
                return EditFolder(context, provider, value);
        }

        public object EditFile(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            this.context = context;

            object retVal = value;
            LocalBrowserDialogAttribute browserAttribute = (LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)];

            // The owner is needed because FilterProperty and InitialFolderProperty hold property
            // names, not values; each is read from this object and cast with as string, so a
            // non-string value becomes null.
            object obj = ((ISelectionNode)UtilsEditor.GetSpecializedObject(context)).GetPropertyOwner(context.PropertyDescriptor);

            if (browserAttribute.IsSaveMode)
            {
                // The save branch applies only the filter and always returns the absolute
                // FileName, with no initial folder or relative conversion.
                using (SaveFileDialog saveDialog = new SaveFileDialog()) 
                {

                    if (!string.IsNullOrEmpty(browserAttribute.FilterProperty))
                        saveDialog.Filter = UtilsUI.GetPropertyDynamic(obj, browserAttribute.FilterProperty) as string;

                    if (saveDialog.ShowDialog() == DialogResult.OK)
                        retVal = saveDialog.FileName;
                }
            }
            else
            {
                using (OpenFileDialog openDialog = new OpenFileDialog())
                {
                    openDialog.Multiselect = false;
                    if (!string.IsNullOrEmpty(browserAttribute.FilterProperty))
                        openDialog.Filter = UtilsUI.GetPropertyDynamic(obj, browserAttribute.FilterProperty) as string;
                    openDialog.FileName = String.Empty;
                
                    // initialFolder stays null unless the attribute names a property, and relative
                    // conversion below requires it to be non-empty, so without it paths stay
                    // absolute.
                    string initialFolder = null;
                    if (!string.IsNullOrEmpty(browserAttribute.InitialFolderProperty))
                    {
                        initialFolder = UtilsUI.GetPropertyDynamic(obj, browserAttribute.InitialFolderProperty) as string;
                        openDialog.InitialDirectory = initialFolder;
                    }

                    // This overrides the earlier Multiselect = false, so IsMultiple alone decides
                    // whether several files can be picked.
                    openDialog.Multiselect = browserAttribute.IsMultiple;

                    if (openDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (browserAttribute.IsMultiple)
                        {
                            if (!string.IsNullOrEmpty(initialFolder) && browserAttribute.IsRelative)
                            {
                                List<string> filesRelative = new List<string>(openDialog.FileNames.Length);
                                foreach (string fileName in openDialog.FileNames)
                                {
                                    try
                                    {
                                        // A backslash is added to both arguments so each is
                                        // treated as a directory; for a base of C:\Data and a file
                                        // C:\Data\In\a.csv, the folders C:\Data\ and C:\Data\In\
                                        // are compared and the relative folder part is then
                                        // prefixed to a.csv.
                                        string pathRelative = Utils.MakeRelativePath(initialFolder + "\\", Path.GetDirectoryName(fileName) + "\\");
                                        filesRelative.Add(pathRelative + Path.GetFileName(fileName));
                                    }
                                    catch (ArgumentException)
                                    {
                                        // Only the file that failed keeps its absolute path; the
                                        // other selected files are still made relative.
                                        filesRelative.Add(fileName);
                                    }
                                }
                                // Multiple selections are stored as one string separated by "|",
                                // for example two files give "first|second".
                                retVal = string.Join("|", filesRelative.ToArray());
                            }
                            else
                                retVal = string.Join("|", openDialog.FileNames);
                        }
                        else
                        {
                            // The absolute name is assigned first, so when MakeRelativePath throws
                            // ArgumentException the empty catch leaves it as the result.
                            retVal = openDialog.FileName;
                            if (!string.IsNullOrEmpty(initialFolder) && browserAttribute.IsRelative)
                            {
                                try
                                {
                                    string pathRelative = Utils.MakeRelativePath(initialFolder + "\\", Path.GetDirectoryName(openDialog.FileName) + "\\");
                                    retVal = pathRelative + Path.GetFileName(openDialog.FileName);
                                }
                                catch (ArgumentException)
                                {
                                }
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        public object EditFolder(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object retVal = value;
            LocalBrowserDialogAttribute browserAttribute = (LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)];

            // The folder dialog gets no starting directory; initialFolder serves only as the base
            // for the relative conversion.
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                object obj = ((ISelectionNode)UtilsEditor.GetSpecializedObject(context)).GetPropertyOwner(context.PropertyDescriptor);
                string initialFolder = null;
                if (!string.IsNullOrEmpty(browserAttribute.InitialFolderProperty))
                    initialFolder = UtilsUI.GetPropertyDynamic(obj, browserAttribute.InitialFolderProperty) as string;

                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    retVal = folderDialog.SelectedPath;

                    if (!string.IsNullOrEmpty(initialFolder) && browserAttribute.IsRelative)
                    {
                        try
                        {
                            // TrimEnd followed by one backslash makes every selected path end in
                            // exactly one separator, so a root such as C:\ does not become C:\\
                            // before the comparison.
                            retVal = Utils.MakeRelativePath(initialFolder + "\\", folderDialog.SelectedPath.TrimEnd('\\') + "\\");
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
            // retVal still equals the original value when the dialog was cancelled, leaving the
            // property unchanged.
            return retVal;
        }
    }
}
