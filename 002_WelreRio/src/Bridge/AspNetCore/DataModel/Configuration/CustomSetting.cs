/*
 * Typed wrapper for one CustomSetting XML element, a name/value pair held in two xs:string
 * attributes. Instances appear as items of CustomBridgeAuthService.Settings, whose element
 * dictionary maps the Settings element name to this class. With no child elements, it keeps no
 * element dictionary and returns the default content model.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Xml.Schema.Linq;
    
    
    public class CustomSetting : XTypedElement, IXMetaData {
        
        public static explicit operator CustomSetting(XElement xe) {
            return XTypedServices.ToXTypedElement<CustomSetting>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public CustomSetting() {
        }
        
        public string Name {
            get {
                // Neither Name nor Value is checked for presence, so a missing attribute reaches
                // ParseValue as null; nothing here keeps names unique across a Settings list.
                XAttribute xa = Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public string Value {
            get {
                XAttribute xa = Attribute(XName.Get("Value", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("Value", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("CustomSetting", "");
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin {
            get {
                return (SchemaOrigin)3;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager {
            get {
                return LinqToXsdTypeManager.Instance;
            }
        }
        
        /// <summary>
        /// Delegates to CloneXTypedElement with this class as the type argument, so the result can
        /// be cast back to CustomSetting.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<CustomSetting>(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
