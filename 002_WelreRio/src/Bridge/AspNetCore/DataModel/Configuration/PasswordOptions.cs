/*
 * Typed wrapper for a PasswordOptions XML element holding six password rules as attributes: two
 * nullable integers, RequiredLength and RequiredUniqueChars, and four nullable flags,
 * RequireNonAlphanumeric, RequireLowercase, RequireUppercase and RequireDigit. Each getter returns
 * null when its attribute is absent and otherwise parses it with the matching XML Schema built-in
 * type; each setter writes through SetAttribute with that same type. AspNetCoreIdentity exposes
 * this as its Password child through the explicit operator. No value is checked against another,
 * so RequiredUniqueChars may exceed RequiredLength as far as this class is concerned.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Diagnostics;
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Xml.Schema.Linq;
    
    
    public class PasswordOptions : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Wraps an existing XElement through the shared type manager; AspNetCoreIdentity.Password
        /// casts its child element with this.
        /// </summary>
        public static explicit operator PasswordOptions(XElement xe) {
            return XTypedServices.ToXTypedElement<PasswordOptions>(xe, LinqToXsdTypeManager.Instance);
        }
        
        public PasswordOptions() {
        }
        
        public int? RequiredLength {
            get {
                // An absent attribute gives null rather than 0, letting callers keep their own
                // default; RequiredLength="8" parses as xs:int to 8, and no bound beyond the
                // 32-bit range is applied here.
                XAttribute xa = Attribute(XName.Get("RequiredLength", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<int>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
            set {
                // Null is forwarded as a literal to SetAttribute; a non-null value goes through
                // the same call as the boxed int.
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequiredLength", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequiredLength", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
        }
        
        public int? RequiredUniqueChars {
            get {
                // Same shape as RequiredLength; a zero or negative count is not rejected here.
                XAttribute xa = Attribute(XName.Get("RequiredUniqueChars", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<int>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
            set {
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequiredUniqueChars", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequiredUniqueChars", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
                }
            }
        }
        
        public bool? RequireNonAlphanumeric {
            get {
                // Parsed as xs:boolean, so both "true" and "1" read as true; a missing attribute
                // reads as null, which is distinct from false.
                XAttribute xa = Attribute(XName.Get("RequireNonAlphanumeric", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
            set {
                // The branches differ only in passing the literal null versus the nullable value,
                // as in the integer properties.
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequireNonAlphanumeric", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequireNonAlphanumeric", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
        }
        
        public bool? RequireLowercase {
            get {
                // Follows RequireNonAlphanumeric: null when absent, otherwise an xs:boolean value.
                XAttribute xa = Attribute(XName.Get("RequireLowercase", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
            set {
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequireLowercase", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequireLowercase", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
        }
        
        public bool? RequireUppercase {
            get {
                // Same null-on-absent, xs:boolean reading as RequireLowercase.
                XAttribute xa = Attribute(XName.Get("RequireUppercase", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
            set {
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequireUppercase", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequireUppercase", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
        }
        
        public bool? RequireDigit {
            get {
                // Same rule again; RequireDigit="0" reads as false, while leaving the attribute
                // out reads as null.
                XAttribute xa = Attribute(XName.Get("RequireDigit", ""));
                if ((xa == null)) {
                    return null;
                }
                else {
                    return XTypedServices.ParseValue<bool>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
            set {
                if ((value == null)) {
                    this.SetAttribute(XName.Get("RequireDigit", ""), null, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
                else {
                    this.SetAttribute(XName.Get("RequireDigit", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
                }
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("PasswordOptions", "");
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
        /// be cast back to PasswordOptions.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<PasswordOptions>(this);
        }
        
        /// <summary>
        /// Default model, since all six rules are attributes and there are no children to order.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
