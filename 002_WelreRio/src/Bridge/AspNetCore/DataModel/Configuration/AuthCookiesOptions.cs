/*
 * Typed wrapper over an AuthCookiesOptions XML element whose six settings live only in attributes:
 * four strings and two nullable values. The string properties parse and write through the
 * xs:string datatype, while SlidingExpiration and ExpireTime first check that the attribute
 * exists, so a missing one reads as null instead of being parsed. AspNetCoreIdentity reaches this
 * class by casting its AuthCookies child through the explicit operator below. With no child
 * elements, it keeps no element dictionary and returns the library's default content model.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Xml.Schema.Linq;
    
    
    public class AuthCookiesOptions : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Wraps an existing XElement through the shared type manager;
        /// AspNetCoreIdentity.AuthCookies relies on this to turn its child element into this type.
        /// </summary>
        public static explicit operator AuthCookiesOptions(XElement xe) {
            return XTypedServices.ToXTypedElement<AuthCookiesOptions>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public AuthCookiesOptions() {
        }
        
        public bool? SlidingExpiration {
            // An absent attribute gives null, so callers can tell unset from false; a present
            // value goes through xs:boolean, which accepts true, false, 1 and 0, so
            // SlidingExpiration="1" reads back as true.
            get {
                XAttribute xa = Attribute(XName.Get("SlidingExpiration", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
            set {
                // Null is passed to SetAttribute as a literal rather than as the nullable value;
                // apart from that argument the two branches make the same call.
                if ((value == null)) {
                    this.SetAttribute(XName.Get("SlidingExpiration", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("SlidingExpiration", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
        }
        
        public string LoginPath {
            // No presence check here: the attribute, null or not, goes straight to ParseValue,
            // which decides what a missing LoginPath yields; LogoutPath, AccessDeniedPath and
            // ReturnUrlParameter work the same way.
            get {
                XAttribute xa = Attribute(XName.Get("LoginPath", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("LoginPath", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public string LogoutPath {
            get {
                XAttribute xa = Attribute(XName.Get("LogoutPath", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("LogoutPath", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public string AccessDeniedPath {
            get {
                XAttribute xa = Attribute(XName.Get("AccessDeniedPath", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("AccessDeniedPath", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public string ReturnUrlParameter {
            get {
                XAttribute xa = Attribute(XName.Get("ReturnUrlParameter", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("ReturnUrlParameter", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        public int? ExpireTime {
            // Same null-on-absent rule as SlidingExpiration, but parsed as xs:int, a 32-bit signed
            // value; ExpireTime="30" reads as 30 and a missing attribute as null, and no unit or
            // conversion is applied here.
            get {
                XAttribute xa = Attribute(XName.Get("ExpireTime", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<int>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
            set {
                // As with SlidingExpiration, only the literal null versus the boxed int differs
                // between the branches.
                if ((value == null)) {
                    this.SetAttribute(XName.Get("ExpireTime", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("ExpireTime", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("AuthCookiesOptions", "");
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
        /// be cast back to AuthCookiesOptions.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<AuthCookiesOptions>(this);
        }
        
        /// <summary>
        /// Default model, since this element carries attributes only.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
