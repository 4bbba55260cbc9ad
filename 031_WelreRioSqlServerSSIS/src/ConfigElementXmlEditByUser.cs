/*
 * Lets a user edit an object or a list of T as XML text in a dialog. The value is serialized to
 * UTF-8 XML, and the configured root and child element names are swapped for display names before
 * it is shown in a TextDlg with XML syntax. Each validation attempt and the final OK restore the
 * original names, then deserialize the text. An edited object has its properties copied onto the
 * caller's instance; an edited list is cleared and refilled in place. The isList field is shared
 * between the public edit methods and the validation handler, so it must be set before RunEditor
 * opens the dialog.
 */
using WelreRio.Rest.Configuration;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ConfigElementXmlEditByUser<T>
    {
        /// <summary>
        /// Read by HandleTextValidate while the dialog is open to choose whether the text is parsed
        /// as T or as List&lt;T&gt;.
        /// </summary>
        private bool isList;

        /// <summary>
        /// Rename pairs: RenameXmlElementsCore skips a pair when either of its names is null.
        /// </summary>
        public string RootElementToRename;
        public string RootElementNewName;

        public string ChildElementToRename;
        public string ChildElementNewName;

        public bool EditObjectAsXml(object o, string caption)
        {
            isList = false;
            string s;
            if (!RunEditor(o, caption, out s))
                return false;
            try
            {
                var edited = Utils.DeserializeObject<T>(s, Encoding.UTF8);
                // Properties are copied onto the caller's object, so existing references stay
                // valid; the deserialized instance itself is discarded.
                edited.CopyProperties(o);
                return true;
            }
            catch (Exception ex)
            {
                // On a parse failure the error is shown and the original object is left untouched.
                UtilsUI.ShowException(ex);
                return false;
            }
        }

        public bool EditListAsXml(List<T> list, string caption)
        {
            // Set before the dialog opens so validation parses the text as List<T>; each edit
            // sets the mode it needs.
            isList = true;
            string s;
            if (!RunEditor(list, caption, out s))
                return false;
            try
            {
                List<T> l = Utils.DeserializeObject<List<T>>(s, Encoding.UTF8);
                // The list is replaced in place only after deserialization has succeeded, so a
                // failure leaves its contents unchanged.
                list.Clear();
                list.AddRange(l);
                return true;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                return false;
            }
        }

        private bool RunEditor(object o, string caption, out string s)
        {
            s = Utils.SerializeObject(o, Encoding.UTF8);
            // Display names are applied after serializing; they are reversed again before any
            // deserialization.
            s = RenameXmlElements(s);

            using (TextDlg l_dlg = new TextDlg())
            {
                l_dlg.Height = 600;
                l_dlg.Width = 800;
                l_dlg.Text = "Edit \"" + caption + "\" fields...";
                l_dlg.Format = StringConverter.SYNTAX_XML;
                l_dlg.TextResult = s;
                l_dlg.OnTextValidate += HandleTextValidate;
                if (l_dlg.ShowDialog() != DialogResult.OK)
                    return false;

                // The names are restored first, so the text handed back uses the element names the
                // deserializer expects.
                s = RestoreXmlElements(l_dlg.TextResult);
                s = BaseRestConfigurationPage.TrimSimpleXmlElementContent(s, "query");
            }
            return true;
        }

        private bool HandleTextValidate(string a_text, ref string a_error)
        {
            try
            {
                // Only the local copy is restored; the text in the dialog keeps its display names.
                a_text = RestoreXmlElements(a_text);
                if (isList)
                    Utils.DeserializeObject<List<T>>(a_text, Encoding.UTF8);
                else
                    Utils.DeserializeObject<T>(a_text, Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                // Reports the inner exception's message when there is one, otherwise the outer
                // message.
                a_error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                return false;
            }
        }

        private string RenameXmlElements(string v)
        {
            v = RenameXmlElementsCore(v, RootElementToRename, RootElementNewName);
            v = RenameXmlElementsCore(v, ChildElementToRename, ChildElementNewName);
            return v;
        }

        private string RestoreXmlElements(string v)
        {
            v = RenameXmlElementsCore(v, RootElementNewName, RootElementToRename);
            v = RenameXmlElementsCore(v, ChildElementNewName, ChildElementToRename);
            return v;
        }

        /// <summary>
        /// Plain text replacement that only matches bare tags. For example, from "Item" to "Row",
        /// "&lt;Item&gt;" becomes "&lt;Row&gt;", "&lt;/Item&gt;" becomes "&lt;/Row&gt;" and
        /// "&lt;Item/&gt;" becomes "&lt;Row/&gt;". Tags with attributes or spaces, such as
        /// "&lt;Item a=\"1\"&gt;" or "&lt;Item /&gt;", are left unchanged.
        /// </summary>
        private static string RenameXmlElementsCore(string a_xml, string a_from, string a_to)
        {
            var s = a_xml;
            if (a_from != null && a_to != null)
            {
                s = s.Replace("<" + a_from + ">", "<" + a_to + ">"); // open tag
                s = s.Replace("</" + a_from + ">", "</" + a_to + ">"); // close tag
                s = s.Replace("<" + a_from + "/>", "<" + a_to + "/>"); // empty tag
            }
            return s;
        }
    }
}
