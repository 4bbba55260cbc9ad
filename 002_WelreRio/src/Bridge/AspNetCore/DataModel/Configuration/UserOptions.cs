/*
 * Typed wrapper for a UserOptions XML element carrying a single xs:string attribute,
 * AllowedUserNameCharacters. AspNetCoreIdentity obtains it by casting its User child through the
 * explicit operator below. With no child elements, it keeps no element dictionary and returns the
 * default content model.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Xml.Schema.Linq;
    
    
    public class UserOptions : XTypedElement, IXMetaData {
        
        public static explicit operator UserOptions(XElement xe) {
            return XTypedServices.ToXTypedElement<UserOptions>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public UserOptions() {
        }
        
        public string AllowedUserNameCharacters {
            get {
                // The value is kept as one string; nothing here splits it into characters or
                // removes repeats, and a missing attribute reaches ParseValue as null.
                XAttribute xa = Attribute(XName.Get("AllowedUserNameCharacters", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("AllowedUserNameCharacters", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("UserOptions", "");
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
        /// be cast back to UserOptions.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<UserOptions>(this);
        }
        
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
