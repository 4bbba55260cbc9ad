/*
 * Supplies a drop-down property-grid editor that lets the user check entries from the roster of
 * the JabberNode behind the selected grid object. EditValue splits the current value on ';' to
 * pre-check the matching roster entries. It then shows a checked list, and after the drop-down
 * closes it joins the checked entries back with ';'. GetEditStyle asks for drop-down editing
 * whenever the context has an instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    class MessengerEditor : UITypeEditor
    {
        private IWindowsFormsEditorService m_edSvc;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
            {
                return value;
            }

            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            DTSLocalizableTypeDescriptor instance = (DTSLocalizableTypeDescriptor)context.Instance;
            JabberView.JabberNode n = (JabberView.JabberNode)instance.SelectedObject;

            DualHashtable items = n.GetRoster(true);

            string s = string.Empty;

            // Entries are ';'-separated; for example "a;b" pre-checks roster entries named a and b
            // by exact string match.
            string[] existingItems = ((string)value).Split(';');

            CheckedListBox lbSources = new CheckedListBox();
            lbSources.CheckOnClick = true;
            lbSources.BorderStyle = BorderStyle.None;

            // A null roster shows an empty list, so nothing can be checked and the old value is
            // kept.
            if (items != null)
            {
                foreach (DictionaryEntry pair in items)
                {
                    bool containsItem = Array.Exists(
                        existingItems,
                        item => pair.Key.ToString() == item);

                    lbSources.Items.Add(pair.Key, containsItem);
                }
            }

            // Blocks until the drop-down closes, so CheckedItems below holds the final selection.
            m_edSvc.DropDownControl(lbSources);

            // Joins checked entries in list order with ';'; checking x and y gives "x;y".
            foreach (object obj in lbSources.CheckedItems)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    s += ';';
                }
                s += obj;
            }

            // With nothing checked, s is empty and the earlier value is returned unchanged.
            if (!string.IsNullOrEmpty(s))
            {
                value = s;
            }

            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
    }
}
