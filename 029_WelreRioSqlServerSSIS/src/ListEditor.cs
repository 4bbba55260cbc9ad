/*
 * Drop-down property editor that offers values from a ListAttribute, either as a single-choice
 * list box or as a multi-choice checked control. GetList supplies the items: a fixed array on the
 * attribute, or the result of a method called on the property owner. For pipeline components that
 * owner is first swapped for the runtime component, with its connections acquired. EditValue shows
 * the drop-down, waits for it to close and maps the choice back to a value.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Reflection;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Xml.XPath;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Design;
using Microsoft.SqlServer.Graph.Model;
using Microsoft.SqlServer.Graph.Extended;

using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary pguid="{80EDDFD6-D07F-44C7-8C12-07A80145E683}">
    /// Description of ListEditor.
    /// </summary>
    class ListEditor : UITypeEditor
    {
        // Public members
        public const string ITEM_SEP = ",\n";

        // Private members
        private IWindowsFormsEditorService m_IWindowsFormsEditorService;

        // Private methods
        static ListEditor()
        {
            // Registers both this editor and ListConverter on ListAttribute when the type is first
            // initialized.
            ListAttribute.TheEditor = new Type[] { typeof(ListEditor), typeof(ListConverter) };
        }

        /// <summary pguid="{A8133AA3-DA8F-4F22-98A8-C677CF4ACB8B}">
        /// Description of ListEditor.ctor.
        /// </summary>
        public ListEditor()
        {
        }

        #region Public override methods

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider isp, object inValue)
        {
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || isp == null)
                return inValue;

            // Kept in a field so the list box's mouse-up handler can close the drop-down.
            m_IWindowsFormsEditorService = (IWindowsFormsEditorService)isp.GetService(typeof(IWindowsFormsEditorService));

            // A null list, including one left null after GetList has shown an error, returns the
            // value unchanged.
            object[] list = GetList(context);
            if (list == null)
                return inValue;

            object returnValue = null;

            if (((ListAttribute)context.PropertyDescriptor.Attributes[typeof(ListAttribute)]).Single)
            {
                ListBox listBox = new ListBox();
                listBox.BorderStyle = BorderStyle.None;
                listBox.MouseUp += new MouseEventHandler(m_ListBox_MouseUp);

                // The EmptyVariable resource entry goes first so the user can clear the value;
                // choosing it returns null.
                listBox.Items.Add(Res.Common.EmptyVariable);
                foreach (object listItem in list)
                {
                    listBox.Items.Add(listItem);
                }

                // Preselects the current value; a value not among the items leaves nothing
                // selected, and closing without a selection keeps the original.
                listBox.SelectedItem = inValue;

                // Blocks until the drop-down closes; the mouse-up handler closes it after a click.
                m_IWindowsFormsEditorService.DropDownControl(listBox);

                if (listBox.SelectedItem == null)
                    return inValue;

                returnValue = listBox.SelectedItem;
                // The placeholder is recognised by its text, so a real item whose ToString equals
                // it would also become null.
                if (returnValue.ToString() == Res.Common.EmptyVariable)
                    returnValue = null;
            }
            else
            {
                MultipleListEditorControl multipleListEditorControl = new MultipleListEditorControl();
                // The control receives the list and the current value and reports the ticked items
                // through Checked as one string; a blank result becomes null, not an empty string.
                multipleListEditorControl.Init(list, inValue, "List Editor");

                m_IWindowsFormsEditorService.DropDownControl(multipleListEditorControl);

                if (!String.IsNullOrWhiteSpace(multipleListEditorControl.Checked))
                    returnValue = multipleListEditorControl.Checked;
            }

            return returnValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;

            return base.GetEditStyle(context);
        }

        #endregion

        #region Protected virtual methods

        /// <summary>
        /// Derived editors may override this to supply items another way. It throws
        /// ApplicationException with the NotLoadedAddin text when the property has no
        /// ListAttribute, and returns the attribute's List as is when that is set.
        /// </summary>
        protected virtual object[] GetList(ITypeDescriptorContext context)
        {
            ListAttribute listAttribute = (ListAttribute)context.PropertyDescriptor.Attributes[typeof(ListAttribute)];
            if (listAttribute == null)
                throw new ApplicationException(Res.Common.NotLoadedAddin);

            object[] returnObject = null;

            if (listAttribute.List != null)
            {
                returnObject = listAttribute.List;
            }
            else
            {
                WaitCursor waitCursor = new WaitCursor();
                // Errors from here on are shown to the user instead of thrown, which leaves the
                // result null; the wait cursor is disposed in every case.
                try
                {
                    object pipelineComponentWrapper = ((ISelectionNode)UtilsEditor.GetSpecializedObject(context)).GetPropertyOwner(context.PropertyDescriptor);
                    IDTSComponentMetaData100 metaData = null;
                    // A pipeline component's grid object is recognised by its type name. Its
                    // RuntimeComponentWrapper metadata yields the live PipelineComponent stored in
                    // the ComponentWrapper custom property, whose connections are acquired so the
                    // list method can use them.
                    if (pipelineComponentWrapper.GetType().Name == "PipelineComponentSelectionNode")
                    {
                        metaData = (IDTSComponentMetaData100)UtilsUI.GetProperty(pipelineComponentWrapper, "RuntimeComponentWrapper");
                        PipelineComponent pcInstance = (PipelineComponent)metaData.CustomPropertyCollection["ComponentWrapper"].Value;
                        Connections connections = ((IDtsConnectionService)((IDesignerHost)context.Container).GetService(typeof(IDtsConnectionService))).GetConnections();
                        UtilsUI.AcquireConnections(metaData, connections);
                        pcInstance.AcquireConnections(null);
                        pipelineComponentWrapper = pcInstance;
                    }
                    try
                    {
                        // Reflection wraps what the method throws in TargetInvocationException;
                        // the rethrow keeps the InnerException and names the method.
                        try
                        {
                            // With no MethodInfo, the public instance method named by Method is
                            // called with no arguments; otherwise MethodInfo is called with the
                            // property's name as its only argument. Either one must return
                            // object[].
                            if (listAttribute.MethodInfo == null)
                                returnObject = (object[])pipelineComponentWrapper.GetType().InvokeMember(listAttribute.Method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, pipelineComponentWrapper, new object[] { });
                            else
                                returnObject = (object[])listAttribute.MethodInfo.Invoke
                                    (pipelineComponentWrapper, new object[] { context.PropertyDescriptor.Name });
                        }
                        catch (Exception e) { throw new ApplicationException(String.Format(Res.Common.FailedListMethod_1P, listAttribute.Method), e.InnerException); }
                    }
                    finally
                    {
                        // Releases connections only when they were acquired above, even if the
                        // list method threw.
                        if (metaData != null)
                            UtilsUI.ReleaseConnections(true, metaData);
                    }
                }
                catch (Exception e) { UtilsUI.ShowException(e); }
                finally { waitCursor.Dispose(); }
            }

            // For multi-choice lists, non-string items are replaced in place by their ToString,
            // e.g. {1, 2} becomes {"1", "2"}. Only the first item's type is tested, and when the
            // array is the attribute's List, the attribute's own array is changed.
            if (!listAttribute.Single && returnObject != null && returnObject.Length > 0 && returnObject[0].GetType() != typeof(String))
                for (int i = 0; i < returnObject.Length; i++)
                    returnObject[i] = returnObject[i].ToString();

            return returnObject;
        }

        #endregion

        // Private methods
        private void m_ListBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Any mouse-up in the list closes the drop-down, and EditValue then reads the item
            // selected at that moment.
            m_IWindowsFormsEditorService.CloseDropDown();
        }
    }
}
