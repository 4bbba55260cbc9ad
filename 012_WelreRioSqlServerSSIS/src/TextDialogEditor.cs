/*
 * Opens TextDlg for a string property and returns the edited text only after OK. Caption, format
 * and an optional validation method come from the property's TextDialogAttribute. If the attribute
 * is missing, a default one with the library title is used. The validation method is looked up on
 * the owner. When that owner is the grid's wrapper for a pipeline component, the method is looked
 * up on the component object itself. The static constructor registers the type for
 * TextDialogAttribute.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    class TextDialogEditor : UITypeEditor
    {
        static TextDialogEditor()
        {
            // register
            TextDialogAttribute.TheEditor = new Type[] { typeof(TextDialogEditor) };
        }

        public TextDialogEditor()
            : base()
        {
        }

        public override object EditValue(ITypeDescriptorContext context,
                                         IServiceProvider provider,
                                         object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService == null)
                {
                    return value;
                }

                // Let the user edit the text in a dialog.
                using (TextDlg dlg = new TextDlg())
                {
                    dlg.TextResult = (string)value;

                    TextDialogAttribute attribute = (TextDialogAttribute)context.PropertyDescriptor.Attributes[typeof(TextDialogAttribute)];
                    if (attribute == null)
                    {
                        // The default attribute built with the library title sets the dialog
                        // caption used below.
                        attribute = new TextDialogAttribute(Res.Common.LibraryTitle);
                    }

                    dlg.Text = attribute.Title;

                    // Get the selection object
                    ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

                    // Get the property owner
                    object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

                    // Editing source component
                    if (propertyOwner.GetType().Name == "PipelineComponentMetadata")
                    {
                        IDTSComponentMetaData90 metaData = (IDTSComponentMetaData90)UtilsUI.GetProperty(propertyOwner, "DtsComponentMetadata");
                        PipelineComponent component = (PipelineComponent)metaData.CustomPropertyCollection["ComponentObject"].Value;
                        propertyOwner = component;
                    }

                    // Check if validator exist
                    MethodInfo validator = null;
                    if (attribute.ValidateMethod != null)
                    {
                        // GetMethod with only a name finds public methods; a missing one leaves
                        // validator null, and several overloads with that name make it throw
                        // AmbiguousMatchException.
                        validator = propertyOwner.GetType().GetMethod(attribute.ValidateMethod);
                    }

                    // Specify validation
                    dlg.Validation = new TextDlg.ValidationInfo(propertyOwner,
                                                                validator);

                    dlg.Format = attribute.Format;

                    // Show the dialog.
                    if (editorService.ShowDialog(dlg) == DialogResult.OK)
                    {
                        // Only OK replaces the value with the dialog text; any other result
                        // returns it unchanged.
                        value = dlg.TextResult;
                    }
                }
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Indicates that this editor can display a Form-based interface.
            if (context != null && context.Instance != null)
            {
                // Modal gives the grid a button that calls EditValue.
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }
    }
}
