/*
 * Typed wrappers over XML configuration elements, built on the LINQ to XSD runtime: each class
 * derives from XTypedElement and reads or writes its values directly on the underlying XElement's
 * attributes and child elements, so no state is kept apart from the XML. An XElement becomes a
 * wrapper through the explicit cast operators, which hand it to the shared
 * LinqToXsdTypeManager.Instance. Routing holds a list of Route children, and Route holds nested
 * elements plus attributes that fall back to static defaults. The IXMetaData members tell the
 * runtime each element's name, origin, type manager, child types and content model for conversion,
 * cloning and list handling.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
  #pragma warning disable 1591
  
  /// <summary>
  /// Wraps an attribute-only element; every property maps to one unqualified attribute of the same
  /// name, so setting a property edits the XML in place.
  /// </summary>
  public class LockoutOptions : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    /// <summary>
    /// Turns a plain XElement into this wrapper through the shared type manager, e.g.
    /// (LockoutOptions)doc.Root.Element("LockoutOptions"); the wrapper works on that element rather
    /// than on a detached copy of its values.
    /// </summary>
    public static explicit operator LockoutOptions(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<LockoutOptions>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    public LockoutOptions() {
    }
    
    /// <summary>
    /// Nullable so that a missing attribute (null) stays distinct from an explicit "false"; the
    /// value is parsed with the xs:boolean rules, which accept "true", "false", "1" and "0".
    /// </summary>
    public System.Nullable<bool> AllowedForNewUsers {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("AllowedForNewUsers", ""));
        // The null check keeps the absent case out of ParseValue and returns an empty Nullable,
        // which callers can read as "not configured".
        if ((xa == null)) {
          return new System.Nullable<bool>();
        }
        else {
          return new System.Nullable<bool>(Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype));
        }
      }
      set {
        // Writes the value back through the xs:boolean datatype so the attribute text stays in
        // schema form when the element is serialized.
        SetAttribute(System.Xml.Linq.XName.Get("AllowedForNewUsers", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Parsed as xs:int, a 32-bit signed value; for MaxFailedAccessAttempts="5" the getter returns
    /// 5, and with no attribute it returns null instead of 0.
    /// </summary>
    public System.Nullable<int> MaxFailedAccessAttempts {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("MaxFailedAccessAttempts", ""));
        if ((xa == null)) {
          return new System.Nullable<int>();
        }
        else {
          return new System.Nullable<int>(Xml.Schema.Linq.XTypedServices.ParseValue<int>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype));
        }
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("MaxFailedAccessAttempts", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype);
      }
    }
    
    /// <summary>
    /// Same pattern as MaxFailedAccessAttempts: absent gives null, present is parsed as xs:int; the
    /// attribute text alone does not state a unit.
    /// </summary>
    public System.Nullable<int> DefaultLockoutTime {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("DefaultLockoutTime", ""));
        if ((xa == null)) {
          return new System.Nullable<int>();
        }
        else {
          return new System.Nullable<int>(Xml.Schema.Linq.XTypedServices.ParseValue<int>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype));
        }
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("DefaultLockoutTime", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype);
      }
    }
    
    /// <summary>
    /// Reports the element's local name with an empty namespace, so the runtime matches only an
    /// unqualified LockoutOptions element.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("LockoutOptions", "");
      }
    }
    
    /// <summary>
    /// Marks the type as coming from a schema element declaration rather than a named type, which
    /// affects how the runtime wraps and names it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    /// <summary>
    /// Every wrapper returns the same singleton manager, so conversions and child lookups all
    /// resolve through one registry.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    /// <summary>
    /// Produces a new LockoutOptions through the library's clone helper, so changes to the clone
    /// are kept apart from this wrapper.
    /// </summary>
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<LockoutOptions>(this);
    }
    
    /// <summary>
    /// The default content model is returned because this element carries attributes only and has
    /// no declared child sequence.
    /// </summary>
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return Xml.Schema.Linq.ContentModelEntity.Default;
    }
  }

  /// <summary>
  /// Attribute-only wrapper for two boolean flags; like LockoutOptions, it keeps no state of its
  /// own and reads everything from the element's attributes.
  /// </summary>
  public class SignInOptions : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    /// <summary>
    /// Converts an existing XElement into this wrapper through the shared type manager; the wrapper
    /// reads that element's attributes directly.
    /// </summary>
    public static explicit operator SignInOptions(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<SignInOptions>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    public SignInOptions() {
    }
    
    /// <summary>
    /// Null when the attribute is missing, otherwise parsed as xs:boolean, so
    /// RequireConfirmedEmail="1" reads as true.
    /// </summary>
    public System.Nullable<bool> RequireConfirmedEmail {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("RequireConfirmedEmail", ""));
        if ((xa == null)) {
          return new System.Nullable<bool>();
        }
        else {
          return new System.Nullable<bool>(Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype));
        }
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("RequireConfirmedEmail", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Follows the same absent-means-null rule as RequireConfirmedEmail, so each flag can be left
    /// out on its own.
    /// </summary>
    public System.Nullable<bool> RequireConfirmedPhoneNumber {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("RequireConfirmedPhoneNumber", ""));
        if ((xa == null)) {
          return new System.Nullable<bool>();
        }
        else {
          return new System.Nullable<bool>(Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype));
        }
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("RequireConfirmedPhoneNumber", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("SignInOptions", "");
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    /// <summary>
    /// Returns a new SignInOptions through the clone helper; the result is typed as the base class,
    /// so callers cast it back.
    /// </summary>
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<SignInOptions>(this);
    }
    
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return Xml.Schema.Linq.ContentModelEntity.Default;
    }
  }

  /// <summary>
  /// Wraps five string attributes; unlike the numeric and boolean wrappers, these getters pass the
  /// attribute to ParseValue without a null check.
  /// </summary>
  public class TokensOptions : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    public static explicit operator TokensOptions(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<TokensOptions>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    public TokensOptions() {
    }
    
    /// <summary>
    /// The attribute is looked up by its unqualified name and parsed with the xs:string datatype;
    /// the getter adds no default of its own.
    /// </summary>
    public string EmailConfirmationTokenProvider {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("EmailConfirmationTokenProvider", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      // Writes the string through the xs:string datatype, replacing any existing attribute of the
      // same name.
      set {
        SetAttribute(System.Xml.Linq.XName.Get("EmailConfirmationTokenProvider", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    public string PasswordResetTokenProvider {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("PasswordResetTokenProvider", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("PasswordResetTokenProvider", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    public string ChangeEmailTokenProvider {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("ChangeEmailTokenProvider", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("ChangeEmailTokenProvider", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    public string ChangePhoneNumberTokenProvider {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("ChangePhoneNumberTokenProvider", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("ChangePhoneNumberTokenProvider", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    /// <summary>
    /// All five provider properties repeat one get/set shape and differ only in the attribute name
    /// passed to XName.Get, so a new provider setting needs only a new name in both accessors.
    /// </summary>
    public string AuthenticatorTokenProvider {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("AuthenticatorTokenProvider", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("AuthenticatorTokenProvider", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("TokensOptions", "");
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    /// <summary>
    /// Creates a new TokensOptions through the clone helper so that its provider names can be
    /// changed without touching this instance.
    /// </summary>
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<TokensOptions>(this);
    }
    
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return Xml.Schema.Linq.ContentModelEntity.Default;
    }
  }

  /// <summary>
  /// Single-attribute wrapper; MaxLengthForKeys is its only configurable value.
  /// </summary>
  public class StoresOptions : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    public static explicit operator StoresOptions(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<StoresOptions>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    public StoresOptions() {
    }
    
    /// <summary>
    /// Null when the attribute is absent, otherwise the xs:int value, e.g. MaxLengthForKeys="128"
    /// gives 128.
    /// </summary>
    public System.Nullable<int> MaxLengthForKeys {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("MaxLengthForKeys", ""));
        if ((xa == null)) {
          return new System.Nullable<int>();
        }
        else {
          return new System.Nullable<int>(Xml.Schema.Linq.XTypedServices.ParseValue<int>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype));
        }
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("MaxLengthForKeys", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype);
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("StoresOptions", "");
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<StoresOptions>(this);
    }
    
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return Xml.Schema.Linq.ContentModelEntity.Default;
    }
  }

  /// <summary>
  /// Container element whose content is a sequence of Route children; it exposes them as a live
  /// list bound to the XML rather than as a copied collection.
  /// </summary>
  public class Routing : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    /// <summary>
    /// Cached list view, created on first access to Route and reset to null by a null assignment;
    /// it holds no data of its own apart from the binding to child elements.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private Xml.Schema.Linq.XTypedList<Route> RouteField;

    /// <summary>
    /// Shared by all instances; maps each allowed child element name to the wrapper type the
    /// runtime should create for it.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> localElementDictionary;

    /// <summary>
    /// Shared sequence model that tells the runtime the order of child elements when it inserts new
    /// ones.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Xml.Schema.Linq.ContentModelEntity contentModel;
    
    public static explicit operator Routing(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<Routing>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    /// <summary>
    /// The dictionary must be created before BuildElementDictionary adds to it, or the Add call
    /// would hit a null field; if that call throws, the type initializer fails and Routing cannot
    /// be used.
    /// </summary>
    static Routing() {
      localElementDictionary = new System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type>();
      BuildElementDictionary();
      // Declares the content as a sequence holding the unqualified Route element; this model is
      // what GetContentModel hands to the runtime.
      contentModel = new Xml.Schema.Linq.SequenceContentModelEntity(new Xml.Schema.Linq.ContentModelEntity[] {
                    new Xml.Schema.Linq.NamedContentModelEntity(System.Xml.Linq.XName.Get("Route", ""))});
    }
    
    public Routing() {
    }
    
    /// <summary>
    /// The getter never returns null: on first use it creates an XTypedList bound to this element
    /// and the Route name, so adding to the list adds Route child elements to the XML.
    /// </summary>
    public System.Collections.Generic.IList<Route> Route {
      get {
        if ((this.RouteField == null)) {
          this.RouteField = new Xml.Schema.Linq.XTypedList<Route>(this, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)), System.Xml.Linq.XName.Get("Route", ""));
        }
        return this.RouteField;
      }
      set {
        // Assigning null only drops the cached list view; the next get creates a fresh one over
        // whatever Route elements the XML then holds.
        if ((value == null)) {
          this.RouteField = null;
        }
        else {
          // With no cached list, Initialize builds a bound list from the given items; otherwise
          // SetList replaces the items of the existing bound list.
          if ((this.RouteField == null)) {
            this.RouteField = Xml.Schema.Linq.XTypedList<Route>.Initialize(this, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)), value, System.Xml.Linq.XName.Get("Route", ""));
          }
          else {
            Xml.Schema.Linq.XTypedServices.SetList<Route>(this.RouteField, value);
          }
        }
      }
    }
    
    /// <summary>
    /// Exposes the static child map to the runtime so that Route children are wrapped as Route when
    /// they are read.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> Xml.Schema.Linq.IXMetaData.LocalElementsDictionary {
      get {
        return localElementDictionary;
      }
    }
    
    /// <summary>
    /// The unqualified element name Routing, used by the runtime to match this wrapper to XML.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("Routing", "");
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    /// <summary>
    /// Returns a new Routing through the clone helper; the cached RouteField of this instance is
    /// not handed to the result.
    /// </summary>
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<Routing>(this);
    }
    
    /// <summary>
    /// Registers Route as the only child element type; Dictionary.Add throws on a duplicate key, so
    /// each name may be added once.
    /// </summary>
    private static void BuildElementDictionary() {
      localElementDictionary.Add(System.Xml.Linq.XName.Get("Route", ""), typeof(Route));
    }
    
    /// <summary>
    /// Returns the sequence model built in the static constructor rather than the default model
    /// used by the attribute-only wrappers.
    /// </summary>
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return contentModel;
    }
  }
  
  /// <summary>
  /// Describes one route entry: three optional nested elements plus attributes, of which six fall
  /// back to defaults held in static fields when the attribute is missing.
  /// </summary>
  public class Route : Xml.Schema.Linq.XTypedElement, Xml.Schema.Linq.IXMetaData {
    
    /// <summary>
    /// Default for the Method attribute, set once in the static constructor and passed to
    /// ParseValue by the Method getter.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static string MethodDefaultValue;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static bool WaitResultDefaultValue;

    /// <summary>
    /// Default for WaitResultTimeout; the static constructor parses it from "60" with XmlConvert,
    /// so it is 60.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static int WaitResultTimeoutDefaultValue;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static bool InheritFromServiceDefaultValue;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static bool GenerateWebPreviewDefaultValue;

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static bool AuthRequiredDefaultValue;
    
    /// <summary>
    /// Child map for Parameters, RequestBody and Response, filled once by BuildElementDictionary.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> localElementDictionary;
    
    public static explicit operator Route(System.Xml.Linq.XElement xe) {
      return Xml.Schema.Linq.XTypedServices.ToXTypedElement<Route>(xe, ((Xml.Schema.Linq.ILinqToXsdTypeManager)(LinqToXsdTypeManager.Instance)));
    }
    
    /// <summary>
    /// Defaults are parsed with XmlConvert, so "false" and "60" follow the same XML Schema rules as
    /// attribute values read from the document.
    /// </summary>
    static Route() {
      MethodDefaultValue = "get";
      WaitResultDefaultValue = System.Xml.XmlConvert.ToBoolean("false");
      WaitResultTimeoutDefaultValue = System.Xml.XmlConvert.ToInt32("60");
      InheritFromServiceDefaultValue = System.Xml.XmlConvert.ToBoolean("false");
      GenerateWebPreviewDefaultValue = System.Xml.XmlConvert.ToBoolean("false");
      AuthRequiredDefaultValue = System.Xml.XmlConvert.ToBoolean("false");
      // Created before BuildElementDictionary runs, since that method adds to this field directly.
      localElementDictionary = new System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type>();
      BuildElementDictionary();
    }
    
    public Route() {
    }
    
    /// <summary>
    /// Reads the first unqualified Parameters child and casts it to its wrapper type; setting
    /// replaces that child through SetElement.
    /// </summary>
    public Parameters Parameters {
      get {
        System.Xml.Linq.XElement element = GetElement(System.Xml.Linq.XName.Get("Parameters", ""));
        return (Parameters)(element);
      }
      set {
        SetElement(System.Xml.Linq.XName.Get("Parameters", ""), value);
      }
    }
    
    /// <summary>
    /// Same element-backed pattern as Parameters, bound to the unqualified RequestBody child.
    /// </summary>
    public RequestBody RequestBody {
      get {
        System.Xml.Linq.XElement element = GetElement(System.Xml.Linq.XName.Get("RequestBody", ""));
        return (RequestBody)(element);
      }
      set {
        SetElement(System.Xml.Linq.XName.Get("RequestBody", ""), value);
      }
    }
    
    /// <summary>
    /// Same element-backed pattern as Parameters, bound to the unqualified Response child.
    /// </summary>
    public Response Response {
      get {
        System.Xml.Linq.XElement element = GetElement(System.Xml.Linq.XName.Get("Response", ""));
        return (Response)(element);
      }
      set {
        SetElement(System.Xml.Linq.XName.Get("Response", ""), value);
      }
    }
    
    /// <summary>
    /// Plain string attribute with no default supplied; it is parsed as xs:string without a null
    /// check.
    /// </summary>
    public string Path {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("Path", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("Path", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    public string Service {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("Service", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("Service", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    /// <summary>
    /// Passes MethodDefaultValue as the fallback, so a Route with no Method attribute yields "get";
    /// the setter writes the given text as it is.
    /// </summary>
    public string Method {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("Method", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<string>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype, MethodDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("Method", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.String).Datatype);
      }
    }
    
    /// <summary>
    /// Non-nullable, unlike the options wrappers: a missing attribute falls back to
    /// WaitResultDefaultValue, which is false, so absent and "false" read the same.
    /// </summary>
    public bool WaitResult {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("WaitResult", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype, WaitResultDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("WaitResult", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Returns the attribute parsed as xs:int, or 60 from WaitResultTimeoutDefaultValue when it is
    /// absent; WaitResultTimeout="15" gives 15.
    /// </summary>
    public int WaitResultTimeout {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("WaitResultTimeout", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<int>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype, WaitResultTimeoutDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("WaitResultTimeout", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Int).Datatype);
      }
    }
    
    /// <summary>
    /// Falls back to InheritFromServiceDefaultValue, false, when the attribute is missing.
    /// </summary>
    public bool InheritFromService {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("InheritFromService", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype, InheritFromServiceDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("InheritFromService", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Falls back to GenerateWebPreviewDefaultValue, false, when the attribute is missing.
    /// </summary>
    public bool GenerateWebPreview {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("GenerateWebPreview", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype, GenerateWebPreviewDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("GenerateWebPreview", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Falls back to AuthRequiredDefaultValue, false, so a route without this attribute reads as
    /// not requiring auth.
    /// </summary>
    public bool AuthRequired {
      get {
        System.Xml.Linq.XAttribute xa = Attribute(System.Xml.Linq.XName.Get("AuthRequired", ""));
        return Xml.Schema.Linq.XTypedServices.ParseValue<bool>(xa, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype, AuthRequiredDefaultValue);
      }
      set {
        SetAttribute(System.Xml.Linq.XName.Get("AuthRequired", ""), value, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(global::System.Xml.Schema.XmlTypeCode.Boolean).Datatype);
      }
    }
    
    /// <summary>
    /// Gives the runtime the child map so nested Parameters, RequestBody and Response elements are
    /// wrapped as their own types.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Collections.Generic.Dictionary<System.Xml.Linq.XName, System.Type> Xml.Schema.Linq.IXMetaData.LocalElementsDictionary {
      get {
        return localElementDictionary;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    System.Xml.Linq.XName Xml.Schema.Linq.IXMetaData.SchemaName {
      get {
        return System.Xml.Linq.XName.Get("Route", "");
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.SchemaOrigin Xml.Schema.Linq.IXMetaData.TypeOrigin {
      get {
        return Xml.Schema.Linq.SchemaOrigin.Element;
      }
    }
    
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    Xml.Schema.Linq.ILinqToXsdTypeManager Xml.Schema.Linq.IXMetaData.TypeManager {
      get {
        return LinqToXsdTypeManager.Instance;
      }
    }
    
    /// <summary>
    /// Returns a new Route through the clone helper, typed as XTypedElement.
    /// </summary>
    public override Xml.Schema.Linq.XTypedElement Clone() {
      return Xml.Schema.Linq.XTypedServices.CloneXTypedElement<Route>(this);
    }
    
    /// <summary>
    /// Each child name is added once; a second Add of the same name would throw ArgumentException
    /// inside the type initializer.
    /// </summary>
    private static void BuildElementDictionary() {
      localElementDictionary.Add(System.Xml.Linq.XName.Get("Parameters", ""), typeof(Parameters));
      localElementDictionary.Add(System.Xml.Linq.XName.Get("RequestBody", ""), typeof(RequestBody));
      localElementDictionary.Add(System.Xml.Linq.XName.Get("Response", ""), typeof(Response));
    }
    
    /// <summary>
    /// Returns the default model; unlike Routing, no sequence order for the child elements is
    /// declared to the runtime here.
    /// </summary>
    Xml.Schema.Linq.ContentModelEntity Xml.Schema.Linq.IXMetaData.GetContentModel() {
      return Xml.Schema.Linq.ContentModelEntity.Default;
    }
  }
}
#pragma warning restore 1591
