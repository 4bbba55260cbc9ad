/*
 * Base control for the pages of a configuration editor. Derived pages override DataObject,
 * DisplayData, ApplyEdits and ValidateContent, while this class supplies shared tooltips, text
 * helpers and control tweaks. Tooltips are queued with SetControlToolTip and applied only when the
 * host passes a ToolTip to SetToolTip. Navigation and template lookups go through Mediator, which
 * must be assigned before DeleteDataObjectAndGoBack or _GetAllFields runs.
 */
using WelreRio.Rest.Configuration;
using Microsoft.DataTransformationServices.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public class BaseRestConfigurationPage : UserControl
    {
        /// <summary>
        /// Tells ValidateContent why it is being called: the dialog is closing, or the user is
        /// moving to the previous or next page.
        /// </summary>
        public enum ValidationContext
        {
            Closing,
            GoBack,
            GoNext
        }

        /// <summary>
        /// Holds tooltip texts requested before a ToolTip exists. A later request for the same
        /// control replaces the earlier text.
        /// </summary>
        private Dictionary<Control, string> _toolTipAssignments = new Dictionary<Control, string>();
        private ToolTip _tooltip;
        [Browsable(false)]
        internal RestConfigurationEditMediator Mediator;
        private IContainer components;

        public BaseRestConfigurationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws unless overridden, as DisplayData does. Any page that calls
        /// DeleteDataObjectAndGoBack must therefore override both.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual object DataObject
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Defaults to the runtime class name, so each derived page gets its own topic without
        /// overriding this.
        /// </summary>
        public virtual string HelpSubTopic
        {
            get
            {
                return GetType().Name;
            }
        }

        public virtual void DisplayData()
        {
            throw new NotSupportedException();
        }

        public virtual void ApplyEdits()
        {
        }

        public virtual void ValidateContent(ValidationContext context)
        {
        }

        /// <summary>
        /// Only direct children named toolBack or toolNext get the navigation texts; nested
        /// controls are not searched. The queued assignments are applied afterwards, so text set
        /// with SetControlToolTip overrides those defaults for the same control.
        /// </summary>
        public void SetToolTip(ToolTip tooltip)
        {
            _tooltip = tooltip;
            foreach (Control locControl in Controls)
            {
                switch (locControl.Name)
                {
                    case "toolBack":
                        _tooltip.SetToolTip(locControl, Res.CustomRestConfig.BaseRestConfigurationPage_Back);
                        break;
                    case "toolNext":
                        _tooltip.SetToolTip(locControl, Res.CustomRestConfig.BaseRestConfigurationPage_Next);
                        break;
                }
            }
            foreach (var kvp in _toolTipAssignments)
            {
                _tooltip.SetToolTip(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Only stores the text; it takes effect on the next SetToolTip call.
        /// </summary>
        protected void SetControlToolTip(Control control, string toolTipText)
        {
            _toolTipAssignments[control] = toolTipText;
        }        

        public virtual Control GetDefaultControlToFocusOn()
        {
            return null;
        }        

        /// <summary>
        /// ApplyEdits runs first so the emptiness check sees what is on screen. A non-empty object
        /// needs the user to press OK, and Cancel leaves everything untouched. Otherwise the object
        /// is reset to defaults, the page redisplays it, and Mediator moves back one page.
        /// </summary>
        protected void DeleteDataObjectAndGoBack()
        {
            ApplyEdits();
            if (!DataObject.AreAllPropertiesEmptyOrDefault() &&
                DialogResult.OK != MessageBox.Show(
                    Res.CustomRestConfig.BaseRestConfigurationPage_DiscardConfigurationElement,
                    Res.CustomRestConfig.BaseRestConfigurationPage_Caption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question))
            {
                return;
            }

            DataObject.SetPropertiesValuesToDefaults();
            DisplayData();
            Mediator.GoBack(1);
        }

        #region Helpers to use inside derived classes.

        #region Strings helper

        /// <summary>
        /// A null array counts as zero. Exactly one item gives the singular resource text followed
        /// by the type name. Any other count, zero included, gives the number, the plural text, the
        /// type name and a suffix. When no type is given, it defaults to the generic property text.
        /// </summary>
        internal static string GetTextForLinkToArrayPage(Array arr, string type = null)
        {
            var len = arr == null ? 0 : arr.Length;
            if (type == null)
                type = Res.CustomRestConfig._Property;
            return len == 1 ? Res.CustomRestConfig.BaseRestConfigurationPage_Exists + type : len + Res.CustomRestConfig.BaseRestConfigurationPage_Exist + type + Res.CustomRestConfig.BaseRestConfigurationPage_s_;
        }

        internal static string GetTextForLinkToObjectPage(object obj)
        {
            return obj == null
                ? Res.CustomRestConfig.BaseRestConfigurationPage_ConfigureObj
                : Res.CustomRestConfig.BaseRestConfigurationPage_EditConfigObj;
        }

        /// <summary>
        /// Trims whitespace and turns null, empty or whitespace-only input into null; for example "
        /// a " gives "a" and "   " gives null.
        /// </summary>
        internal static string CompactTextValue(string str)
        {
            if (str == null)
                return null;
            str = str.Trim();
            return str.Length == 0 ? null : str;
        }

        /// <summary>
        /// Parses the XML, which throws on malformed input. It then trims the text of each element
        /// whose local name is listed (namespaces are ignored) and that has text but no child
        /// elements. The result comes from XDocument.ToString, so the XML is re-serialized rather
        /// than returned as the original text.
        /// </summary>
        internal static string TrimSimpleXmlElementContent(string xmlString, params string[] namesOfNodesToTrim)
        {
            var xmlDocument = XDocument.Parse(xmlString);
            foreach (var name in namesOfNodesToTrim)
            {
                foreach (var element in xmlDocument.Descendants().Where(el => el.Name.LocalName == name))
                {
                    if (!element.HasElements && !element.IsEmpty)
                    {
                        element.SetValue(element.Value.Trim());
                    }
                }
            }
            xmlString = xmlDocument.ToString();
            return xmlString;
        }

        /// <summary>
        /// Uses CompactTextValue, so a whitespace-only value counts as missing and throws an
        /// Exception whose message includes the field name.
        /// </summary>
        protected static void ValidateRequiredField(string fieldName, string fieldValue)
        {
            if (CompactTextValue(fieldValue) == null)
            {
                throw new Exception(Res.CustomRestConfig.BaseRestConfigurationPage_Field + fieldName + Res.CustomRestConfig.BaseRestConfigurationPage_MustBeSet);
            }
        }

        #endregion // Strings helper

        #region RichTextBoxes and LinkLabels utils

        internal void TweakRichTextBoxes()
        {
            _TweakRichTextBoxes(Controls);
        }

        /// <summary>
        /// Walks the control tree depth first. Each RichTextBox gets the link and margin extension
        /// calls, and its own child controls are not visited.
        /// </summary>
        internal static void _TweakRichTextBoxes(Control.ControlCollection cc)
        {
            foreach (Control c in cc)
            {
                var rtb = c as RichTextBox;
                if (rtb != null)
                {
                    rtb.EnableOpeningLinksInBrowser();
                    rtb.SetInnerMargins(8, 0, 0, 0);
                }
                else
                {
                    _TweakRichTextBoxes(c.Controls);
                }
            }
        }

        internal void RemoveLinkLabelsUnderlining()
        {
            _RemoveLinkLabelsUnderlining(Controls);
        }

        /// <summary>
        /// Uses the same walk as the rich text version. HoverUnderline shows a link's underline
        /// only while the pointer is over it.
        /// </summary>
        internal static void _RemoveLinkLabelsUnderlining(Control.ControlCollection cc)
        {
            foreach (Control c in cc)
            {
                var ll = c as LinkLabel;
                if (ll != null)
                {
                    ll.LinkBehavior = LinkBehavior.HoverUnderline;
                }
                else
                {
                    _RemoveLinkLabelsUnderlining(c.Controls);
                }
            }
        }

        #endregion // RichTextBoxes and LinkLabels utils

        #region Service linq methods

        /// <summary>
        /// Returns the resource's own fields, followed by the components of the template named in
        /// Fields.Template, which Mediator looks up. A missing list or template simply adds
        /// nothing, and duplicates are kept.
        /// </summary>
        protected List<Field> _GetAllFields(Resource resource)
        {
            var fields = new List<Field>();
            if (resource.Fields?.Field != null)
                fields.AddRange(resource.Fields.Field);
            var tmpl = Mediator.GetTemplateFieldByName(resource.Fields?.Template);
            if (tmpl?.Component != null)
                fields.AddRange(tmpl.Component);
            return fields;
        }

        #endregion // Service linq methods

        #endregion // Helpers to use inside derived classes.

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
