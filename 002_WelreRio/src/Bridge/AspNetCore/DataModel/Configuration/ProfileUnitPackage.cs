/*
 * Maps an XML configuration document onto typed classes that read and write the underlying
 * XElement tree through the LINQ to XSD library. A Profile element holds a sequence of Unit
 * children plus profile-wide attributes. Inputs and Outputs each hold a sequence of Input or
 * Output children, and Package carries path and connection attributes. Each property getter reads
 * the live attribute or child list, and each setter writes straight back to it, so instances cache
 * nothing but lazily built list views. Each class reports its element name and content rules to
 * the shared LinqToXsdTypeManager.Instance, which the explicit XElement conversions also use, and
 * every name lives in no namespace.
 */
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using Xml.Schema.Linq;

    /// <summary>
    /// Wraps an Inputs element whose only declared child is a repeated Input element. Callers reach
    /// those children through the Input list property rather than by walking the XElement
    /// themselves.
    /// </summary>
    public class Inputs : XTypedElement, IXMetaData
    {
        /// <summary>
        /// Casting a raw XElement, as in (Inputs)element, goes through the shared type manager, so
        /// the result has typed access to that element's attributes and children.
        /// </summary>
        public static explicit operator Inputs(XElement xe) { return XTypedServices.ToXTypedElement<Inputs>(xe, LinqToXsdTypeManager.Instance); }
        #region Static Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        #endregion
        /// <summary>
        /// Static field initializers run before this body, so localElementDictionary already exists
        /// when BuildElementDictionary adds to it. Without that initializer the Add call would meet
        /// a null dictionary.
        /// </summary>
        static Inputs()
        {
        	BuildElementDictionary();
        	// The sequence names only Input, so that is the one child element this type's content
        	// model expects.
        	contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {new NamedContentModelEntity(XName.Get("Input", ""))});
        }
        #region Static Methods
        private static void BuildElementDictionary()
        {
            // The static constructor runs once per type, so this Add runs once and never meets a
            // duplicate key. Dictionary.Add would throw if the same name were added twice.
            localElementDictionary.Add(XName.Get("Input", ""), typeof(Input));
        }
        #endregion
        #region Constructors
        public Inputs()
        {
        }
        #endregion

        #region Instance Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private XTypedList<Input> InputField;
        #endregion

        #region Instance Properties
        /// <summary>
        /// The getter builds the view on demand. Reading Input therefore never returns null, even
        /// on an element that has no Input children yet.
        /// </summary>
        public IList<Input> Input
        {
            get
            {
                if((this.InputField == null))
                {
                    this.InputField = new XTypedList<Input>(this, LinqToXsdTypeManager.Instance, XName.Get("Input", ""));
                }
                return this.InputField;
            }
            set
            {
                // Assigning null only drops the cached view and does nothing to the XML itself.
                // The next read of Input then builds a fresh view with the constructor.
                if((value == null))
                {
                    this.InputField = null;
                    return;
                }
                // With no view yet, Initialize builds one bound to this element from the supplied
                // items. When a view already exists, SetList instead loads value into it.
                if((this.InputField == null))
                {
                    this.InputField = XTypedList<Input>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Input", ""));
                    return;
                }
                XTypedServices.SetList<Input>(this.InputField, value);
            }
        }
        #endregion
        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get { return localElementDictionary; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            // The empty second argument puts the name in no namespace. An Inputs element in a
            // default namespace therefore carries a different XName.
            get { return XName.Get("Inputs", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        /// <summary>
        /// Returns the sequence model built once in the static constructor, so every Inputs
        /// instance reports the same child rules.
        /// </summary>
        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
        #endregion
        /// <summary>
        /// Cloning is delegated to XTypedServices, and the result comes back typed as
        /// XTypedElement. Callers cast it to Inputs.
        /// </summary>
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }

    /// <summary>
    /// Mirrors Inputs with Output in place of Input, down to the lazy list, the null handling and
    /// the shared metadata. A change to one class's pattern should likely be matched in the other.
    /// </summary>
    public class Outputs : XTypedElement, IXMetaData
    {
        public static explicit operator Outputs(XElement xe) { return XTypedServices.ToXTypedElement<Outputs>(xe, LinqToXsdTypeManager.Instance); }
        #region Static Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        #endregion
        static Outputs()
        {
        	BuildElementDictionary();
        	// Output is the only child named in this sequence, and BuildElementDictionary maps
        	// that name to the Output type.
        	contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {new NamedContentModelEntity(XName.Get("Output", ""))});
        }
        #region Static Methods
        private static void BuildElementDictionary()
        {
            localElementDictionary.Add(XName.Get("Output", ""), typeof(Output));
        }
        #endregion
        #region Constructors
        public Outputs()
        {
        }
        #endregion

        #region Instance Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private XTypedList<Output> OutputField;
        #endregion

        #region Instance Properties
        /// <summary>
        /// Reading Output builds the view on first use, so it is never null. Assigning null drops
        /// only the cached view.
        /// </summary>
        public IList<Output> Output
        {
            get
            {
                if((this.OutputField == null))
                {
                    this.OutputField = new XTypedList<Output>(this, LinqToXsdTypeManager.Instance, XName.Get("Output", ""));
                }
                return this.OutputField;
            }
            set
            {
                if((value == null))
                {
                    this.OutputField = null;
                    return;
                }
                if((this.OutputField == null))
                {
                    this.OutputField = XTypedList<Output>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Output", ""));
                    return;
                }
                // This branch is reached only when a view already exists and value is non-null.
                // SetList then loads value into that existing view.
                XTypedServices.SetList<Output>(this.OutputField, value);
            }
        }
        #endregion
        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get { return localElementDictionary; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Outputs", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
        #endregion
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }

    /// <summary>
    /// Wraps the Profile element. It holds a sequence of Unit children and the attributes Name,
    /// LogConfigFile, Timeout and BatchSize, which apply to the profile as a whole.
    /// </summary>
    public class Profile : XTypedElement, IXMetaData
    {

        public static explicit operator Profile(XElement xe) { return XTypedServices.ToXTypedElement<Profile>(xe, LinqToXsdTypeManager.Instance); }
        #region Static Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static ContentModelEntity contentModel;
        #endregion
        static Profile()
        {
        	BuildElementDictionary();
        	// Unit is the only child name in this content model, and the static dictionary maps it
        	// to the Unit class below.
        	contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {new NamedContentModelEntity(XName.Get("Unit", ""))});
        }
        #region Static Methods
        private static void BuildElementDictionary()
        {
            localElementDictionary.Add(XName.Get("Unit", ""), typeof(Unit));
        }
        #endregion
        #region Constructors
        public Profile()
        {
        }
        #endregion

        #region Instance Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private XTypedList<Unit> UnitField;
        #endregion

        #region Instance Properties
        /// <summary>
        /// Works like Inputs.Input: the getter builds the view on first read, null clears the
        /// cached view, and other values go to Initialize or SetList.
        /// </summary>
        public IList<Unit> Unit
        {
            get
            {
                if((this.UnitField == null))
                {
                    this.UnitField = new XTypedList<Unit>(this, LinqToXsdTypeManager.Instance, XName.Get("Unit", ""));
                }
                return this.UnitField;
            }
            set
            {
                if((value == null))
                {
                    this.UnitField = null;
                    return;
                }
                if((this.UnitField == null))
                {
                    this.UnitField = XTypedList<Unit>.Initialize(this, LinqToXsdTypeManager.Instance, value, XName.Get("Unit", ""));
                    return;
                }
                XTypedServices.SetList<Unit>(this.UnitField, value);
            }
        }

        /// <summary>
        /// The string getters have no null check of their own. When the attribute is absent, what
        /// comes back is left to ParseValue.
        /// </summary>
        public string Name
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// Unit has its own LogConfigFile attribute. This one sits on the Profile element, and
        /// nothing here merges the two values.
        /// </summary>
        public string LogConfigFile
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("LogConfigFile", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("LogConfigFile", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// An absent attribute yields null before any parsing happens. Otherwise the text is read
        /// as xs:int, which covers the signed 32-bit range, so Timeout="45" reads as 45.
        /// </summary>
        public int? Timeout
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Timeout", ""));
                if (attr == null) return null;
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                // The nullable value goes to SetAttribute as it is, null included. What a null
                // does to the attribute is left to SetAttribute.
                this.SetAttribute(XName.Get("Timeout", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        /// <summary>
        /// Follows the Timeout pattern: a missing BatchSize reads as null, and BatchSize="100"
        /// reads as 100.
        /// </summary>
        public int? BatchSize
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("BatchSize", ""));
                if (attr == null) return null;
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("BatchSize", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }
        #endregion
        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
        {
            get { return localElementDictionary; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Profile", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return contentModel;
        }
        #endregion
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }

    /// <summary>
    /// Wraps a Unit element that carries only attributes. GetContentModel returns
    /// ContentModelEntity.Default, and no child element map is declared in this class.
    /// </summary>
    public class Unit : XTypedElement, IXMetaData
    {
        /// <summary>
        /// Used when a Unit is taken from a raw XElement. Items in Profile.Unit are instead
        /// produced by the XTypedList view.
        /// </summary>
        public static explicit operator Unit(XElement xe) { return XTypedServices.ToXTypedElement<Unit>(xe, LinqToXsdTypeManager.Instance); }

        #region Constructors
        public Unit()
        {
        }
        #endregion

        #region Instance Properties
        public string Name
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Name", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// MinNumberOfRunners="4" reads as 4 and a missing attribute reads as null. Nothing here
        /// checks the value against MaxMemory or any other bound.
        /// </summary>
        public int? MinNumberOfRunners
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("MinNumberOfRunners", ""));
                if (attr == null) return null;
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("MinNumberOfRunners", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        /// <summary>
        /// Like MinNumberOfRunners, this is nullable, and any value in the xs:int range is accepted
        /// as it is.
        /// </summary>
        public int? MaxMemory
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("MaxMemory", ""));
                if (attr == null) return null;
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("MaxMemory", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        public string Queue
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Queue", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Queue", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// Unlike the nullable numbers, SqlVersion has neither a null check nor a default. A
        /// missing attribute goes straight to ParseValue&lt;int&gt;, so that call decides the
        /// result.
        /// </summary>
        public int SqlVersion
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("SqlVersion", ""));
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("SqlVersion", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        /// <summary>
        /// Tags is held as one undivided string. Any splitting into separate tags happens outside
        /// this class.
        /// </summary>
        public string Tags
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Tags", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Tags", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string LogConfigFile
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("LogConfigFile", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("LogConfigFile", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// StreamingMode is a free string with no enumeration check here, so any text written is
        /// kept as it is.
        /// </summary>
        public string StreamingMode
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("StreamingMode", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("StreamingMode", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        //<summary>
        //Gets or sets the value of the KeepAliveInterval attribute
        //with default value: "30".
        //</summary>
        public int KeepAliveInterval
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("KeepAliveInterval", ""));
                // The third argument is the fallback ParseValue uses, the static 30 below. A
                // present KeepAliveInterval="60" reads as 60 instead.
                return XTypedServices.ParseValue<int>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype, KeepAliveIntervalDefaultValue);
            }
            set
            {
                // The setter always writes the attribute, so assigning 30 adds
                // KeepAliveInterval="30" to the XML even though reads without it already give 30.
                this.SetAttribute(XName.Get("KeepAliveInterval", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
            }
        }

        /// <summary>
        /// XmlConvert.ToInt32 parses the text under XML rules. The field is static, so every Unit
        /// shares one default value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static int KeepAliveIntervalDefaultValue = System.Xml.XmlConvert.ToInt32("30");

        /// <summary>
        /// ProcessStartInfo is stored and returned as plain text. Nothing in this class parses it
        /// or starts a process.
        /// </summary>
        public string ProcessStartInfo
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("ProcessStartInfo", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("ProcessStartInfo", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        #endregion
        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Unit", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Default marks that this element lists no ordered children of its own, in contrast to
            // the sequences that Inputs, Outputs and Profile build.
            return ContentModelEntity.Default;
        }
        #endregion
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }

    /// <summary>
    /// Wraps a Package element that holds only attributes: a path, a runtime flag and connection
    /// settings. It has no child content model.
    /// </summary>
    public class Package : XTypedElement, IXMetaData
    {
        public static explicit operator Package(XElement xe) { return XTypedServices.ToXTypedElement<Package>(xe, LinqToXsdTypeManager.Instance); }

        #region Constructors
        public Package()
        {
        }
        #endregion

        #region Instance Properties
        public string Path
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Path", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Path", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        /// <summary>
        /// Parsed as xs:boolean, which accepts "true", "false", "1" and "0", so
        /// Use32RuntimeOn64="1" reads as true. A missing attribute reads as null, leaving the
        /// choice to the caller.
        /// </summary>
        public bool? Use32RuntimeOn64
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Use32RuntimeOn64", ""));
                if (attr == null) return null;
                return XTypedServices.ParseValue<bool>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Use32RuntimeOn64", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Boolean).Datatype);
            }
        }

        /// <summary>
        /// ConnectionString and ConnectionType are two separate attributes. This class does not
        /// check that they agree with each other.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("ConnectionString", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("ConnectionString", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string ConnectionType
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("ConnectionType", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("ConnectionType", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }

        public string Password
        {
            get
            {
                XAttribute attr = this.Attribute(XName.Get("Password", ""));
                return XTypedServices.ParseValue<string>(attr, global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
            set
            {
                this.SetAttribute(XName.Get("Password", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
            }
        }
        #endregion
        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            get { return XName.Get("Package", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            // Like Unit, Package reports the default content model because it declares no child
            // elements.
            return ContentModelEntity.Default;
        }
        #endregion
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }

    /// <summary>
    /// Input declares no properties of its own, so all its data members come from the Channel base.
    /// This class supplies only the element name and the metadata for an Input element.
    /// </summary>
    public class Input : Channel, IXMetaData
    {
        public static explicit operator Input(XElement xe) { return XTypedServices.ToXTypedElement<Input>(xe, LinqToXsdTypeManager.Instance); }

        #region Constructors
        public Input()
        {
        }
        #endregion

        #region IXMetaData Members
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        XName IXMetaData.SchemaName
        {
            // This name must match the "Input" that Inputs registers in its dictionary and content
            // model. Otherwise Inputs.Input children would not map to this class.
            get { return XName.Get("Input", ""); }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        SchemaOrigin IXMetaData.TypeOrigin
        {
            get { return SchemaOrigin.Element | SchemaOrigin.Fragment; }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ILinqToXsdTypeManager IXMetaData.TypeManager
        {
            get { return LinqToXsdTypeManager.Instance; }
        }

        ContentModelEntity IXMetaData.GetContentModel()
        {
            return ContentModelEntity.Default;
        }
        #endregion
        /// <summary>
        /// Overrides Clone so that copying an Input also goes through XTypedServices. As in the
        /// other classes, callers cast the XTypedElement result back to Input.
        /// </summary>
        public override XTypedElement Clone()
        {
            return XTypedServices.CloneXTypedElement(this);
        }
    }
}
