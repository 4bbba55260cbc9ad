/*
 * Property-grid drop-down editor for a semicolon-separated list of contacts. EditValue reads the
 * roster from the selected JabberNode and shows its keys in a checked list, ticking the names
 * already listed. Once the drop-down closes, it joins the checked keys back together with
 * semicolons. GetEditStyle asks for the drop-down style whenever an instance is present.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class MessengerEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSvc;

        public MessengerEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // If there is no context, instance, property descriptor or provider, the value is
            // returned unchanged.
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
                return value;
            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            DualHashtable roster = ((JabberView.JabberNode)((Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor)context.Instance).SelectedObject).GetRoster(true);
            string selected = string.Empty;
            string[] current = ((string)value).Split(new char[1]
            {
                ';'
            });
            CheckedListBox checkedListBox = new CheckedListBox();
            checkedListBox.CheckOnClick = true;
            checkedListBox.BorderStyle = BorderStyle.None;
            if (roster != null)
            {
                foreach (System.Collections.DictionaryEntry dictionaryEntry in (System.Collections.Hashtable)roster)
                {
                    // A key is ticked only on an exact, case-sensitive match with a current entry;
                    // for "a;b" and keys a and c, only a starts checked.
                    bool isChecked = Array.Exists(current, (Predicate<string>)(str => dictionaryEntry.Key.ToString() == str));
                    checkedListBox.Items.Add(dictionaryEntry.Key, isChecked);
                }
            }
            // DropDownControl blocks until the drop-down closes, so the checked items read below
            // are the final choice.
            this.edSvc.DropDownControl((Control)checkedListBox);
            foreach (string contact in checkedListBox.CheckedItems)
            {
                if (!string.IsNullOrEmpty(selected))
                    selected = selected + ";";
                selected += contact;
            }
            // When nothing is checked, the old value is returned, so unchecking every contact
            // leaves the value as it was.
            if (!string.IsNullOrEmpty(selected))
                value = (object)selected;
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.DropDown;
            return base.GetEditStyle(context);
        }
    }
}
