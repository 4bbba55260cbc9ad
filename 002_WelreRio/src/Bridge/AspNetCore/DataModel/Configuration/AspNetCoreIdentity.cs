/*
 * Wraps an AspNetCoreIdentity XML element as a typed object whose properties read and write its
 * child elements and one attribute in the underlying XML tree. Each of the seven children (User,
 * Password, Lockout, SignIn, Tokens, Stores, AuthCookies) is fetched by name and turned into its
 * wrapper class through that class's explicit XElement operator, and each setter hands the wrapper
 * back to SetElement. A static name-to-type dictionary, filled once by the static constructor, is
 * exposed through IXMetaData so the typed services can match child elements to those classes. The
 * class declares no instance fields of its own.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System.Xml.Schema;
    using System.Xml.Linq;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using Xml.Schema.Linq;
    
    
    public class AspNetCoreIdentity : XTypedElement, IXMetaData {
        
        /// <summary>
        /// Shared by every instance, this maps each child element name to the class used to wrap
        /// it; it is filled only in the static constructor and nothing in this class changes it
        /// afterwards.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static Dictionary<XName, System.Type> localElementDictionary;
        
        public static explicit operator AspNetCoreIdentity(XElement xe) {
            return XTypedServices.ToXTypedElement<AspNetCoreIdentity>(xe, LinqToXsdTypeManager.Instance);
        }
        
        /// <summary>
        /// Runs once before the type is first used; the dictionary has to be allocated before
        /// BuildElementDictionary adds to it, which is why the two steps come in this order.
        /// </summary>
        static AspNetCoreIdentity() {
            localElementDictionary = new Dictionary<XName, System.Type>();
            BuildElementDictionary();
        }
        
        public AspNetCoreIdentity() {
        }
        
        public UserOptions User {
            // GetElement looks the child up by name, and the cast then goes through UserOptions'
            // explicit operator, which wraps the element with the shared type manager; the other
            // six child properties follow the same pattern with their own classes.
            get {
                XElement xe = this.GetElement(XName.Get("User", ""));
                return ((UserOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("User", ""), value);
            }
        }
        
        public PasswordOptions Password {
            get {
                XElement xe = this.GetElement(XName.Get("Password", ""));
                return ((PasswordOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("Password", ""), value);
            }
        }
        
        public LockoutOptions Lockout {
            get {
                XElement xe = this.GetElement(XName.Get("Lockout", ""));
                return ((LockoutOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("Lockout", ""), value);
            }
        }
        
        public SignInOptions SignIn {
            get {
                XElement xe = this.GetElement(XName.Get("SignIn", ""));
                return ((SignInOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("SignIn", ""), value);
            }
        }
        
        public TokensOptions Tokens {
            get {
                XElement xe = this.GetElement(XName.Get("Tokens", ""));
                return ((TokensOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("Tokens", ""), value);
            }
        }
        
        public StoresOptions Stores {
            get {
                XElement xe = this.GetElement(XName.Get("Stores", ""));
                return ((StoresOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("Stores", ""), value);
            }
        }
        
        public AuthCookiesOptions AuthCookies {
            get {
                XElement xe = this.GetElement(XName.Get("AuthCookies", ""));
                return ((AuthCookiesOptions)(xe));
            }
            set {
                this.SetElement(XName.Get("AuthCookies", ""), value);
            }
        }
        
        public string ConnectionString {
            get {
                // Unlike the child properties this reads an attribute, and it has no null check of
                // its own: the attribute, present or not, goes straight to ParseValue with the
                // xs:string datatype.
                XAttribute xa = Attribute(XName.Get("ConnectionString", ""));
                return XTypedServices.ParseValue<string>(xa, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set {
                this.SetAttribute(XName.Get("ConnectionString", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        
        /// <summary>
        /// Lets the typed services look up child wrapper types, returning the same static
        /// dictionary for every instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Dictionary<XName, System.Type> IXMetaData.LocalElementsDictionary {
            get {
                return localElementDictionary;
            }
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName {
            get {
                return XName.Get("AspNetCoreIdentity", "");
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
        /// be cast back to AspNetCoreIdentity.
        /// </summary>
        public override XTypedElement Clone() {
            return XTypedServices.CloneXTypedElement<AspNetCoreIdentity>(this);
        }
        
        /// <summary>
        /// Seven entries, one per child property; keys must stay unique because Dictionary.Add
        /// throws on a duplicate, and here that would fail the static constructor and leave the
        /// type unusable with a TypeInitializationException.
        /// </summary>
        private static void BuildElementDictionary() {
            localElementDictionary.Add(XName.Get("User", ""), typeof(UserOptions));
            localElementDictionary.Add(XName.Get("Password", ""), typeof(PasswordOptions));
            localElementDictionary.Add(XName.Get("Lockout", ""), typeof(LockoutOptions));
            localElementDictionary.Add(XName.Get("SignIn", ""), typeof(SignInOptions));
            localElementDictionary.Add(XName.Get("Tokens", ""), typeof(TokensOptions));
            localElementDictionary.Add(XName.Get("Stores", ""), typeof(StoresOptions));
            localElementDictionary.Add(XName.Get("AuthCookies", ""), typeof(AuthCookiesOptions));
        }
        
        /// <summary>
        /// Returns the default content model, not a sequence like CustomBridgeAuthService, so no
        /// child order is declared for this element.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel() {
            return ContentModelEntity.Default;
        }
    }
}
