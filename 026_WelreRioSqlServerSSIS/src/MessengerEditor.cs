/*
 * Drop-down property editor that picks roster entries from a JabberView.JabberNode and stores them
 * as a semicolon-separated string. EditValue splits the current value on ';' and lists each roster
 * key in a CheckedListBox, with matching keys pre-checked. It shows the list through the editor
 * service and joins the checked items back with ';'.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    class MessengerEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_edSvc;
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, instance, descriptor or provider, the value is returned
            // unchanged.
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
                return value;

            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            DTSLocalizableTypeDescriptor desc = (DTSLocalizableTypeDescriptor)context.Instance;
            JabberView.JabberNode task = (JabberView.JabberNode) desc.SelectedObject;

            HashTableUI roster = task.GetRoster(true);

            string result = "";

            string[] selItems = ((string)value).Split(';');

            CheckedListBox ctrl = new CheckedListBox();
            ctrl.CheckOnClick = true;
            ctrl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            if (roster != null)
                foreach (System.Collections.DictionaryEntry pair in roster)
                {
                    // A key is pre-checked only when its text exactly matches one of the stored
                    // items.
                    bool check = Array.Exists(selItems, delegate(string item) { return pair.Key.ToString() == item; });

                    ctrl.Items.Add(pair.Key, check);
                }

            // Blocks until the user closes the drop-down.
            m_edSvc.DropDownControl(ctrl);

            foreach (string item in ctrl.CheckedItems)
            {
                if (!string.IsNullOrEmpty(result))
                    result += ";";
                result += item;
            }

            // With nothing checked the old value is returned, so "a;b" with every box cleared
            // stays "a;b".
            if (!string.IsNullOrEmpty(result))
                value = result;

            return value;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                // Drop-down style is offered only when there is an instance to edit.
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
    }
}
