/*
 * Property-grid editor that opens a modal text dialog for a string property, configured by the
 * property's TextDialogAttribute. EditValue finds the object that owns the property and may swap
 * in an inner object. It then either shows a JavaScript code dialog and returns, or sets up
 * TextDlg with title, format, validation handler and variables. The new text is returned only when
 * the dialog ends with OK; otherwise the original value comes back.
 */
namespace WelreRio.UITypeEditors
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Reflection;
  using System.Drawing.Design;
  using System.Windows.Forms.Design;
  using Microsoft.SqlServer.Dts.Pipeline;
  using Microsoft.SqlServer.Dts.Runtime;
  using WelreRio.SqlServer.SSIS;
  using WelreRio.SqlServer.SSIS.Attributes;

  internal sealed class TextDialogEditor: UITypeEditor
  {
    /// <summary>
    /// Must set up the TextDialogAttribute.TheEditor
    /// </summary>
    static TextDialogEditor()
    {
      // Runs once, before the type is first used, and stores this editor's type on
      // TextDialogAttribute.
      WelreRio.SqlServer.SSIS.Attributes.TextDialogAttribute.TheEditor = new Type[]{typeof(TextDialogEditor)};
    }

    public TextDialogEditor()
    {
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      // Without a context, an instance or a provider, nothing is shown and the value is returned
      // unchanged.
      if(context != null && context.Instance != null && provider != null)
      {
        IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
        if(editorService == null) 
          return value;
        
        using ( TextDlg dlg = new TextDlg() )
        {
          dlg.TextResult = (string) value;

          // A property without the attribute gets a default one built with "code", so the title
          // and format below still have a source.
          TextDialogAttribute attr = (TextDialogAttribute) context.PropertyDescriptor.Attributes[typeof(TextDialogAttribute)];
          
          if(attr == null)
          {
            attr = new TextDialogAttribute("code");
          }

          dlg.Text = attr.Title;

          //
          //-- Let's try to extract special data from the specialized object
          //
          ISelectionNode specNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
          object propOwner = specNode.GetPropertyOwner( context.PropertyDescriptor );

          // When the owner's type name matches, the owner becomes the component read from
          // FilterScriptComponentObject, then that component's ScriptComponentWrapper custom
          // property value.
          if ( propOwner.GetType() .Name == "FilterOusideClass" ) // hack
          {
            // get the REAL component, from inside component of the filter script component
            propOwner = UtilsUI.GetProperty( propOwner, "FilterScriptComponentObject" );

            propOwner = (PipelineComponent)( (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)propOwner ).
              CustomPropertyCollection[ "ScriptComponentWrapper" ].Value;
          }

          // The owner is replaced by its parameter storage even when the format differs, so any
          // validation method below is looked up on the storage type.
          if(propOwner.GetType() == typeof(JavaScriptSetupParametersNode))
          {
            propOwner = (propOwner as JavaScriptSetupParametersNode).JavaScriptParametersValuesStorage;

            // This format uses a separate dialog shown directly with ShowDialog and returns at
            // once, skipping TextDlg and its validation.
            if(attr.Format == "codewithintellisense")
            {
              JavaScriptCodeDialog dlg2 = new JavaScriptCodeDialog();

              dlg2.TextResult = (string) value;
              dlg2.Text = attr.Title;
              dlg2.Host = specNode.Host;
              dlg2.Storage = propOwner as JavaScriptParametersValuesStorage;
              dlg2.Mode = "TRANSFORM JAVASCRIPT SNIPPET EDITOR";

              if(dlg2.ShowDialog() == DialogResult.OK)
              {
                value = dlg2.TextResult;
              }
              return value;
            }
          }

          //
          //-- Try to setup the validation (resolve the method name from the customDialog attribute)
          //
          if(!string.IsNullOrEmpty(attr.ValidateMethod))
          {
            // find the method passed in the attribute
            MethodInfo mi = propOwner.GetType().GetMethod(attr.ValidateMethod);
            // A method name that does not exist on the owner's type raises an exception instead of
            // opening an unvalidated dialog.
            if(mi == null)
            {
              throw new Exception(string.Format("Cannot find the specified validation method! ('{0}')", attr.ValidateMethod));
            }

            // find the Validate Event
            EventInfo ei = dlg.GetType().GetEvent("OnTextValidate");

            // The named method is bound to the owner instance and must match
            // TextValidationEventHandler: string text, ref string message, returning bool.
            Delegate d = Delegate.CreateDelegate(ei.EventHandlerType, propOwner, mi);
            ei.AddEventHandler(dlg, d);
          }
          else if(attr.ValidateMethodInfo != null)
          {
            // The property name is passed to the handler as its first argument, so one method can
            // validate several properties.
            dlg.PropertyName = context.PropertyDescriptor.Name;
            EventInfo ei = dlg.GetType().GetEvent("OnTextValidatePN");
            Delegate d = Delegate.CreateDelegate(ei.EventHandlerType, propOwner, attr.ValidateMethodInfo);
            ei.AddEventHandler(dlg, d);
          }

          dlg.Format = attr.Format;

          //
          //-- Try to get the variables
          //
          if(specNode.Host != null)
          {
            // Variables are only looked up when the node has a host; otherwise the dialog gets no
            // variable list.
            dlg.Variables = UtilsUI.GetVariables(specNode.Host, true, null); 
          }

          // show the dialog
          if(editorService.ShowDialog(dlg) == DialogResult.OK)
          {
            value = dlg.TextResult;
          }
        }
      }
      return value;
    }

    /// <summary>
    /// Any context with an instance gets a modal editor, which shows the ellipsis button; otherwise
    /// the base style applies.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if(context != null && context.Instance != null)
      {
        return UITypeEditorEditStyle.Modal;
      }

      return base.GetEditStyle(context);
    }
  }
}
