/*
 * Drop-down property editor that lets the user pick several roster entries from a checklist and
 * stores the choice as one semicolon-separated string. EditValue reads the roster from the node
 * behind the property grid's selected object, pre-checks the entries already named in the current
 * value, shows the list through the editor service, and joins whatever is checked afterwards.
 * GetEditStyle tells the grid to offer the drop-down.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using System.Drawing.Design;
using System.ComponentModel;
using System.Collections;

using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms.Design;


namespace WelreRio.SqlServer.SSIS
{
    sealed class MessengerEditor : UITypeEditor
    {
        IWindowsFormsEditorService _svc;

        public MessengerEditor()
        {

        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, instance, property descriptor or provider there is no roster to
            // show, so the incoming value comes back unchanged.
            if (context == null
                || context.Instance == null
                || context.PropertyDescriptor == null
                || (null == provider))
            {
                // nothing to work with
                return value;
            }

            // get editor service
            _svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // The grid's instance wraps the edited object, and its SelectedObject must be a
            // JabberNode, whose roster keys become the checklist items.
            var roster = (WelreRio.SqlServer.SSIS.JabberView.JabberNode)((DTSLocalizableTypeDescriptor)context.Instance).SelectedObject;

            DualHashtable mergedDict = roster.GetRoster(true);

            string newList = String.Empty;
            string[] selectedItems = ((string)value).Split(';');

            CheckedListBox lb = new CheckedListBox();
            lb.CheckOnClick = true;
            lb.BorderStyle = BorderStyle.None;
            if (null != mergedDict)
            {
                foreach (System.Collections.DictionaryEntry pair in mergedDict)
                {
                    // Matching is exact and case-sensitive. With a value of "a;b", key "a" shows
                    // checked and key "c" unchecked.
                    bool isChecked = Array.Exists(selectedItems, k => pair.Key.ToString() == k);
                    lb.Items.Add(pair.Key, isChecked);
                }
            }

            // DropDownControl returns only when the drop-down closes, so the checked items read
            // below are the user's final choice.
            _svc.DropDownControl(lb);
            
            foreach (string item in lb.CheckedItems)
            {
                if (!String.IsNullOrEmpty(newList))
                {
                    newList += ";";
                }
                newList += item;
            }
            // When nothing is checked, the original value is returned as it was.
            if (!String.IsNullOrEmpty(newList))
            {
                value = newList;
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
        }
    }
}
