/*
 * Property-grid editor that opens a modal Windows Forms file-open, file-save or folder-browse
 * dialog, chosen from the LocalBrowserDialogAttribute on the edited property. EditValue reads that
 * attribute's file mode and hands off to EditFile or EditFolder. Both find the object that owns
 * the property through the selection node, so filter and initial-folder settings can be read from
 * the owner's properties by the names the attribute holds. When IsRelative is set and an initial
 * folder is known, chosen paths are rewritten relative to that folder, keeping the absolute path
 * if MakeRelativePath throws ArgumentException. Cancelling returns the incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections.Generic;
using Microsoft.DataTransformationServices.Controls;
using System.IO;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class TypedFileNameEditor : UITypeEditor
    {
        private ITypeDescriptorContext lastContext;

        public TypedFileNameEditor()
        {
            
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button whose click calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The edited property must carry LocalBrowserDialogAttribute: IsFileMode true routes
            // to the open and save dialogs, false to the folder browser.
            if (((LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)]).IsFileMode)
            {
                return EditFile(context, provider, value);
            }
            else
            {
                return EditFolder(context, provider, value);
            }
        }

        public object EditFile(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            lastContext = context;

            // Starting from the incoming value means a cancelled dialog leaves the property as it
            // was.
            object result = value;
            LocalBrowserDialogAttribute dlg = (LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)];
            ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
            // The owner is the object whose other properties supply the filter and initial folder
            // named in the attribute.
            object owner = node.GetPropertyOwner(context.PropertyDescriptor);

            if (dlg.IsSaveMode)
            {
                using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
                {
                    if (!string.IsNullOrEmpty(dlg.FilterProperty))
                        dialog.Filter = UtilsUI.GetPropertyDynamic(owner, dlg.FilterProperty) as string;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        result = dialog.FileName;
                    }
                }
            }
            else
            {
                using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    dialog.Multiselect = false;
                    if (!string.IsNullOrEmpty(dlg.FilterProperty))
                        dialog.Filter = UtilsUI.GetPropertyDynamic(owner, dlg.FilterProperty) as string;
                    // The file name is cleared so the dialog opens without a preselected name.
                    dialog.FileName = string.Empty;

                    string initialDirectory = null;
                    // The initial folder is kept in a local variable because it is also the base
                    // for relative results after the dialog closes.
                    if (!string.IsNullOrEmpty(dlg.InitialFolderProperty))
                    {
                        initialDirectory = UtilsUI.GetPropertyDynamic(owner, dlg.InitialFolderProperty) as string;
                        dialog.InitialDirectory = initialDirectory;
                    }

                    dialog.Multiselect = dlg.IsMultiple;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (dlg.IsMultiple)
                        {
                            if (!string.IsNullOrEmpty(initialDirectory) && dlg.IsRelative)
                            {
                                List<string> list = new List<string>(dialog.FileNames.Length);
                                foreach (string file in dialog.FileNames)
                                {
                                    try
                                    {
                                        // A backslash is appended to both paths so that each is
                                        // treated as a directory, letting the file name be
                                        // concatenated straight after the relative directory part.
                                        string path = Utils.MakeRelativePath(initialDirectory + @"\", Path.GetDirectoryName(file) + @"\");
                                        list.Add(path + Path.GetFileName(file));
                                    }
                                    catch (ArgumentException)
                                    {
                                        // A file that cannot be made relative keeps its absolute
                                        // path, so the joined list can mix relative and absolute
                                        // entries.
                                        list.Add(file);
                                    }
                                }
                                // Multiple picks become one string separated by semicolons, so
                                // three files give three entries with two semicolons between them.
                                result = string.Join(";", list.ToArray());
                            }
                            else
                            {
                                result = string.Join(";", dialog.FileNames);
                            }
                        }
                        else
                        {
                            result = dialog.FileName;
                            if (!string.IsNullOrEmpty(initialDirectory) && dlg.IsRelative)
                            {
                                try
                                {
                                    // On ArgumentException the absolute file name assigned just
                                    // above stays as the result.
                                    result = Utils.MakeRelativePath(initialDirectory + @"\", Path.GetDirectoryName(dialog.FileName) + @"\") + Path.GetFileName(dialog.FileName);
                                }
                                catch (ArgumentException)
                                {
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public object EditFolder(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object result = value;
            LocalBrowserDialogAttribute dlg = (LocalBrowserDialogAttribute)context.PropertyDescriptor.Attributes[typeof(LocalBrowserDialogAttribute)];

            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                object owner = node.GetPropertyOwner(context.PropertyDescriptor);

                // In folder mode, the value of the initial-folder property serves as the base for
                // making the selected path relative.
                string prevAbsPath = null;
                if (!string.IsNullOrEmpty(dlg.InitialFolderProperty))
                    prevAbsPath = UtilsUI.GetPropertyDynamic(owner, dlg.InitialFolderProperty) as string;

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    result = dialog.SelectedPath;
                    if (!string.IsNullOrEmpty(prevAbsPath) && dlg.IsRelative)
                    {
                        try
                        {
                            // Both paths end in a backslash, so the result describes the selected
                            // folder relative to that base folder.
                            result = Utils.MakeRelativePath(prevAbsPath + @"\", dialog.SelectedPath + @"\");
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }

            return result;
        }
    }
}
