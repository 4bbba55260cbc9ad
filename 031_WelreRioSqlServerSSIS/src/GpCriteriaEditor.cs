/*
 * Property-grid editor that edits a criteria XML string through the criteria dialog. It reads the
 * object name from the component's GpSource custom property and gets the criteria type for it. It
 * then deserializes the current string into an instance and shows the dialog modally. On OK it
 * serializes the result back into the string it returns; any other outcome returns the incoming
 * value unchanged.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml;
    using System.Xml.Serialization;
    using WelreRio.Dynamics.Gp;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

    internal sealed class GpCriteriaEditor : UITypeEditor
    {
        public GpCriteriaEditor()
        {
        }
        
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object v)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (wfes != null)
                {
                    UtilsEditor.PipelineComponentNode pnode = (UtilsEditor.PipelineComponentNode)UtilsEditor.GetSpecializedObject(context);
                    var customPropCollection = ((IDTSComponentMetaData100)UtilsUI.GetProperty((IComponent)pnode.GetPropertyOwner(null), "ObjectType")).CustomPropertyCollection;
                    GpSource customProp = (GpSource)customPropCollection[GpSource.Consts.PropertyName].Value;

                    // Without an object name there is no criteria type, so editing stops with an
                    // error.
                    if (string.IsNullOrEmpty(customProp.Object))
                        throw new ApplicationException(Res.GpSource.ObjectNotSpecified);

                    Type t = GpObject.GetCriteriaType(customProp.Object);
                    XmlSerializer xs = new XmlSerializer(t);

                    object o = null;
                    if (!string.IsNullOrEmpty((string)v))
                    {
                        try
                        {
                            o = xs.Deserialize(new StringReader((string)v));
                        }
                        catch (Exception ex)
                        {
                            UtilsUI.ShowException(ex);
                        }
                    }

                    // Empty text, or text that failed to parse after its error was shown, starts
                    // from a new instance made with the parameterless constructor.
                    if (o == null)
                        o = t.GetConstructor(new Type[] { }).Invoke(new object[] { });


                    using (GpCriteriaDlg dlg = new GpCriteriaDlg())
                    {
                        dlg.Criteria = o;
                        // Variables reach the XML editor only when the node has a host.
                        if (pnode.Host != null)
                            dlg.Variables = UtilsUI.GetVariables(pnode.Host, true, null);

                        if (wfes.ShowDialog(dlg) == DialogResult.OK)
                        {
                            StringBuilder sb = new StringBuilder();
                            xs.Serialize(XmlWriter.Create(sb), dlg.Criteria);
                            v = sb.ToString();
                        }
                    }
                }
            }

            return v;
        }

        /// <summary>
        /// Modal style, shown as an ellipsis button, applies only when there is an instance being
        /// edited.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;

            return base.GetEditStyle(context);
        }
    }
}
