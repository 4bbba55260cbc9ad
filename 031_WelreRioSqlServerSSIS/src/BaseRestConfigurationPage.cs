/*
 * Serves as the base for the pages of a REST configuration editor. Derived pages override
 * DataObject, DisplayData, ApplyEdits, ValidateContent and GetDefaultControlToFocusOn, and use the
 * Mediator to move between pages. Tooltip texts are collected with SetControlToolTip and applied
 * only once SetToolTip supplies a ToolTip component. Static helpers build link captions, normalise
 * text and XML content, and recursively restyle nested rich text boxes and link labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class BaseRestConfigurationPage : UserControl
    {
        /// <summary>
        /// Holds pending tooltip texts keyed by control; a second registration for the same control
        /// replaces the first.
        /// </summary>
        private Dictionary<Control, string> m_dictControlToToolTipText = new Dictionary<Control, string>();
        private ToolTip m_tooltip = null;

        /// <summary>
        /// Must be assigned before DeleteDataObjectAndGoBack or _GetAllFields runs, as both use it
        /// directly.
        /// </summary>
        [Browsable( false )]
        internal RestConfigurationEditMediator Mediator;

        private System.ComponentModel.IContainer components = null;

        public BaseRestConfigurationPage()
        {
            InitializeComponent();
        }

        public enum ValidationContext
        {
            Closing,
            GoBack,
            GoNext,
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Object DataObject
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public virtual String HelpSubTopic {
            get { return this.GetType().Name; }
        }

        public virtual void DisplayData()
        {
        }

        public virtual void ApplyEdits()
        {
        }

        public virtual void ValidateContent(ValidationContext context)
        {
        }

        /// <summary>
        /// Applies the back and next button texts first and the registered texts after them, so a
        /// registration for one of those buttons wins. Texts registered after this call are stored
        /// but not shown until SetToolTip is called again.
        /// </summary>
        public void SetToolTip( ToolTip tooltip )
        {
            m_tooltip = tooltip;
            setToolTipForObviousControls();
            foreach( var p in m_dictControlToToolTipText )
                m_tooltip.SetToolTip( p.Key, p.Value );
        }

        protected void SetControlToolTip( Control control, String toolTipText )
        {
            m_dictControlToToolTipText[ control ] = toolTipText;
        }

        private void setToolTipForObviousControls()
        {
            // Searches only direct children, so buttons nested inside panels get no automatic
            // tooltip.
            foreach( Control control in Controls )
            {
                switch( control.Name )
                {
                case "btnBack":
                    m_tooltip.SetToolTip( control, Res.CustomRestConfig.BaseRestConfigurationPage_btnBack_ToolTip );
                    break;
                case "btnNext":
                    m_tooltip.SetToolTip( control, Res.CustomRestConfig.BaseRestConfigurationPage_btnNext_ToolTip );
                    break;
                }
            }
        }

        public virtual Control GetDefaultControlToFocusOn()
        {
            return null;
        }

        /// <summary>
        /// Calls ApplyEdits first so the emptiness check sees what is on screen. A non-empty object
        /// needs confirmation, and cancelling leaves everything untouched. Otherwise the object's
        /// properties are reset to their defaults, the page redisplays and the mediator goes back.
        /// </summary>
        protected void DeleteDataObjectAndGoBack()
        {
            ApplyEdits();
            if( !RestConfigurationExtensions.AreAllPropertiesEmptyOrDefault(DataObject) )
            {
                if( System.Windows.Forms.DialogResult.OK != MessageBox.Show( Res.CustomRestConfig.BaseRestConfigurationPage_DiscardConfigurationElement, "Remove", MessageBoxButtons.OKCancel, MessageBoxIcon.Question ) )
                    return;
            }
            RestConfigurationExtensions.SetPropertiesValuesToDefaults(DataObject);
            DisplayData();
            Mediator.GoBack();
        }

        /// <summary>
        /// Treats a null array as empty. With no name given, one element yields "edit Resource" and
        /// zero yields "0 Resource(s)"; three elements with the name "Field" yield "3 Field(s)".
        /// </summary>
        internal static String GetTextForLinkToArrayPage( Array array, string arrayName = null )
        {
            int arrayLen = (array == null) ? 0 : array.Length;
            if( arrayName == null )
                arrayName = "Resource";
            return (arrayLen == 1)
                ? ("edit " + arrayName)
                : (arrayLen + " " + arrayName + "(s)");
        }

        internal static String GetTextForLinkToObjectPage( Object o )
        {
            return (o != null)
                ? "edit"
                : "add";
        }

        /// <summary>
        /// Trims the value and turns an empty result into null, so " a " gives "a" while "   " and
        /// "" give null.
        /// </summary>
        internal static String CompactTextValue( string val )
        {
            if( null == val )
                return null;
            val = val.Trim();
            if( 0 == val.Length )
                return null;
            return val;
        }

        /// <summary>
        /// Trims the text of each element whose local name matches, in any namespace, as long as it
        /// has no child elements and is not self-closing; for example &lt;Name&gt; x &lt;/Name&gt;
        /// becomes &lt;Name&gt;x&lt;/Name&gt;. Malformed input makes XDocument.Parse throw, and the
        /// result is written back out with XDocument.ToString.
        /// </summary>
        internal static string TrimSimpleXmlElementContent( string xml, params string[] targetElementNames )
        {
            var doc = XDocument.Parse( xml );
            foreach( String targetElementName in targetElementNames )
            {
                foreach( XElement descElem in doc.Descendants().Where( elem => elem.Name.LocalName == targetElementName ) )
                {
                    if( !descElem.HasElements && !descElem.IsEmpty )
                        descElem.SetValue( descElem.Value.Trim() );
                }
            }
            xml = doc.ToString();
            return xml;
        }

        /// <summary>
        /// Rejects a value that is null, empty or only whitespace, putting the field name in quotes
        /// in the message.
        /// </summary>
        protected static void ValidateRequiredField( string fieldName, string fieldValue )
        {
            if( null == CompactTextValue( fieldValue ) )
                throw new Exception("\"" + fieldName + "\" is a required field.");
        }

        internal void TweakRichTextBoxes()
        {
            _TweakRichTextBoxes( this.Controls );
        }

        /// <summary>
        /// Recurses through nested containers but not into a RichTextBox's own children.
        /// </summary>
        internal static void _TweakRichTextBoxes( Control.ControlCollection controls )
        {
            foreach( Control control in controls )
            {
                RichTextBox rtb = control as RichTextBox;
                if( null != rtb )
                {
                    rtb.EnableOpeningLinksInBrowser();
                    rtb.SetInnerMargins( 8, 0, 0, 0 );
                }
                else
                    _TweakRichTextBoxes( control.Controls );
            }
        }

        internal void RemoveLinkLabelsUnderlining()
        {
            _RemoveLinkLabelsUnderlining( this.Controls );
        }

        /// <summary>
        /// HoverUnderline shows the underline only while the pointer is over the link; the
        /// recursion reaches labels inside nested containers.
        /// </summary>
        internal static void _RemoveLinkLabelsUnderlining( Control.ControlCollection controls )
        {
            foreach( Control control in controls )
            {
                LinkLabel ll = control as LinkLabel;
                if( null != ll )
                    ll.LinkBehavior = LinkBehavior.HoverUnderline;
                else
                    _RemoveLinkLabelsUnderlining( control.Controls );
            }
        }

        /// <summary>
        /// Lists the resource's own fields first, then the components of the template it names,
        /// which is looked up through the Mediator. A missing Fields section or an unknown template
        /// adds nothing, so the result can be empty.
        /// </summary>
        protected List<Field> _GetAllFields( Resource resource )
        {
            var fields = new List<Field>();
            var basicFields = resource.Fields?.Field;
            if( basicFields != null )
                fields.AddRange( basicFields );
            var templateField = Mediator.GetTemplateFieldByName( resource.Fields?.Template )?.Component;
            if( templateField != null )
                fields.AddRange( templateField );
            return fields;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
