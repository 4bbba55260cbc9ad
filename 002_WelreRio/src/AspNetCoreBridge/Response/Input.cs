/*
 * Gives a typed LinqToXsd view over an Input element. An XElement can be cast to it, and the
 * IXMetaData members report its schema name, its fragment origin and the shared type manager.
 * Apart from what it inherits from Channel, it adds no properties and no child elements.
 */
using System.Diagnostics;
using System.Xml.Linq;
using Xml.Schema.Linq;

namespace WelreRio.AspNetCoreBridge.Response 
{ 
    public class Input: Channel, IXMetaData
    {
        /// <summary>
        /// The conversion goes through the same shared type manager that the TypeManager member
        /// returns.
        /// </summary>
        public static explicit operator Input(XElement xe)
        {
            return XTypedServices.ToXTypedElement<Input>(xe, LinqToXsdTypeManager.Instance);
        }

        public Input()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Input", ""); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Fragment; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement<Input>(this);
        }

        /// <summary>
        /// No child elements are declared here, so the default content model is reported.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }
    }
}
