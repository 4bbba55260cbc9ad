/*
 * Supplies a drop-down property-grid editor for choosing keys on the PgpNode behind the selected
 * grid object. When the node's action is Encrypt, the user checks any number of keys and the
 * result is their names joined by newlines. For any other action, the user picks one key from a
 * plain list, and releasing the mouse closes the list. EditValue stores the editor service in
 * m_edSvc before opening a drop-down, because lbKeys_MouseUp needs that field to close it.
 * GetEditStyle asks for drop-down editing whenever the context has an instance.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace WelreRio.SqlServer.SSIS
{
    class KeysEditor : UITypeEditor
    {
        /// <summary>
        /// Set on every EditValue call and read by lbKeys_MouseUp, so the mouse handler closes the
        /// drop-down opened by the latest edit.
        /// </summary>
        private IWindowsFormsEditorService m_edSvc;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a full context and provider the node and editor service cannot be reached,
            // so the value comes back unchanged.
            if (context == null || context.Instance == null || context.PropertyDescriptor == null || provider == null)
            {
                return value;
            }

            m_edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor instance = (Microsoft.DataTransformationServices.Controls.DTSLocalizableTypeDescriptor)context.Instance;
            PgpView.PgpNode n = (PgpView.PgpNode)instance.SelectedObject;

            DualHashtable items = n.GetKeys(true);

            string s = string.Empty;

            if (n.GetAction() == PgpTask.ActionTypes.Encrypt)
            {
                // The stored value is newline-separated, and null counts as empty; for example
                // "a\nb" splits to {"a","b"} and pre-checks the keys named a and b.
                string[] existingItems = ((string)value ?? string.Empty).Split('\n');

                CheckedListBox lbSources = new CheckedListBox();
                lbSources.CheckOnClick = true;
                lbSources.BorderStyle = BorderStyle.None;

                foreach (System.Collections.DictionaryEntry pair in items)
                {
                    // The match is an exact, case-sensitive comparison of the key's string form
                    // with each stored entry.
                    bool containsItem = Array.Exists(
                        existingItems,
                        item => pair.Key.ToString() == item);

                    lbSources.Items.Add(pair.Key, containsItem);
                }

                // DropDownControl returns only when the drop-down closes, so the checked items
                // read below are the user's final choice.
                m_edSvc.DropDownControl(lbSources);

                // Checked keys are joined with '\n' in list order; checking x then y in the list
                // gives "x\ny".
                foreach (object obj in lbSources.CheckedItems)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        s += '\n';
                    }
                    s += obj;
                }
            }
            else
            {
                ListBox listBox = new ListBox();
                listBox.BorderStyle = BorderStyle.None;
                // Closing on mouse-up lets a single click both select a key and commit it.
                listBox.MouseUp += new MouseEventHandler(lbKeys_MouseUp);
                foreach (System.Collections.DictionaryEntry item in items)
                {
                    listBox.Items.Add(item.Key);
                }

                listBox.SelectedItem = value;
                m_edSvc.DropDownControl(listBox);

                if (listBox.SelectedItem != null)
                {
                    s = listBox.SelectedItem.ToString();
                }
            }

            // If nothing was checked or selected, s stays empty and the earlier value is returned
            // instead.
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

        private void lbKeys_MouseUp(object sender, MouseEventArgs e)
        {
            m_edSvc.CloseDropDown();
        }
    }
}
