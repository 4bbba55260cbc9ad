/*
 * A modal property-grid editor for string properties. EditValue opens a TextDlg filled with the
 * current value and returns the edited text only when the user confirms. For JavaScript setup
 * parameter nodes whose format is "JavaScript", it opens a code dialog instead. The property's
 * TextDialogAttribute supplies the title, the format and an optional validation method. That
 * method is bound by reflection to the property's owner and hooked to one of the dialog's two
 * validation events.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using WelreRio.SqlServer.SSIS.Attributes;

    /// <summary>
    /// Type editor, which edits text properties in a modal dialog.
    /// </summary>
    internal sealed class TextDialogEditor : UITypeEditor
    {
        #region Constructors

        /// <summary>
        /// Registers the editor with the text dialog attribute.
        /// </summary>
        static TextDialogEditor()
        {
            // Runs once, the first time this type is touched, and records this editor's type on
            // TextDialogAttribute.TheEditor.
            TextDialogAttribute.TheEditor = new Type[] { typeof(TextDialogEditor) };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Edits the specified value in the text dialog.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, an instance or a provider no dialog can be shown, so the value
            // falls through to the final return unchanged.
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService == null)
                {
                    // No editor service means the grid cannot host a modal dialog, so the original
                    // value comes back untouched.
                    return value;
                }

                using (TextDlg dlg = new TextDlg())
                {
                    // The edited value must be a string or null, or this cast throws.
                    dlg.TextResult = (string)value;

                    // A property without a TextDialogAttribute gets a default one titled "Edit
                    // Text", so the later reads of Title, Format and ValidateMethod need no null
                    // checks.
                    TextDialogAttribute attribute = (TextDialogAttribute)context.PropertyDescriptor.Attributes[typeof(TextDialogAttribute)];
                    if (attribute == null)
                    {
                        attribute = new TextDialogAttribute("Edit Text");
                    }

                    dlg.Text = attribute.Title;

                    // The owner is the object the validation method is looked up on; the two
                    // branches below may replace it.
                    ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                    object owner = node.GetPropertyOwner(context.PropertyDescriptor);

                    // Component nodes keep the settings in a custom property.
                    if (owner.GetType().Name == "ComponentNode")
                    {
                        // For a component node, the pipeline component stored in the metadata's
                        // "Component" custom property becomes the owner, so validators are found
                        // on the component itself.
                        IDTSComponentMetaData100 metaData = (IDTSComponentMetaData100)UtilsUI.GetProperty(owner, "ComponentMetaData");
                        owner = (PipelineComponent)metaData.CustomPropertyCollection["Component"].Value;
                    }

                    // This is an exact type match, so subclasses of the node do not take this
                    // branch; the owner becomes the node's parameter value storage.
                    if (owner.GetType() == typeof(JavaScriptSetupParametersNode))
                    {
                        owner = (owner as JavaScriptSetupParametersNode).JavaScriptParametersValuesStorage;
                        if (attribute.Format == "JavaScript")
                        {
                            // The JavaScript format skips TextDlg and the validation hooks. The
                            // code dialog is shown directly and gets the node's host and the
                            // storage, and the method returns at once; the unused TextDlg is still
                            // disposed by the using block.
                            JavaScriptCodeDialog codeDlg = new JavaScriptCodeDialog();
                            codeDlg.TextResult = (string)value;
                            codeDlg.Text = attribute.Title;
                            codeDlg.Host = node.Host;
                            codeDlg.Storage = owner as JavaScriptParametersValuesStorage;
                            codeDlg.Mode = "javascript";
                            if (codeDlg.ShowDialog() == DialogResult.OK)
                            {
                                value = codeDlg.TextResult;
                            }

                            return value;
                        }
                    }

                    // Hook the validation method, if any.
                    if (!string.IsNullOrEmpty(attribute.ValidateMethod))
                    {
                        // GetMethod finds public methods only. CreateDelegate below throws unless
                        // the method matches TextValidationEventHandler: a string and a ref string
                        // in, a bool out.
                        MethodInfo method = owner.GetType().GetMethod(attribute.ValidateMethod);
                        if (method == null)
                        {
                            throw new Exception(string.Format("Validation method '{0}' cannot be found.", attribute.ValidateMethod));
                        }

                        EventInfo validateEvent = dlg.GetType().GetEvent("OnTextValidate");
                        Delegate handler = Delegate.CreateDelegate(validateEvent.EventHandlerType, owner, method);
                        validateEvent.AddEventHandler(dlg, handler);
                    }
                    else if (attribute.ValidateMethodInfo != null)
                    {
                        // The property name is set before the hook so the PN validator receives it
                        // when OK is clicked; a named ValidateMethod takes precedence over
                        // ValidateMethodInfo.
                        dlg.PropertyName = context.PropertyDescriptor.Name;

                        EventInfo validateEvent = dlg.GetType().GetEvent("OnTextValidatePN");
                        Delegate handler = Delegate.CreateDelegate(validateEvent.EventHandlerType, owner, attribute.ValidateMethodInfo);
                        validateEvent.AddEventHandler(dlg, handler);
                    }

                    // A null Format leaves the dialog's default "Text" format and its format
                    // selector in place.
                    dlg.Format = attribute.Format;
                    if (node.Host != null)
                    {
                        dlg.Variables = UtilsUI.GetVariables(node.Host, true, null);
                    }

                    // Only OK replaces the value; Cancel returns what was passed in.
                    if (editorService.ShowDialog(dlg) == DialogResult.OK)
                    {
                        value = dlg.TextResult;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the editor style.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal shows an ellipsis button only when an instance is being edited; otherwise
            // UITypeEditor's base style applies, which is None.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return base.GetEditStyle(context);
        }

        #endregion

    } // TextDialogEditor
}
