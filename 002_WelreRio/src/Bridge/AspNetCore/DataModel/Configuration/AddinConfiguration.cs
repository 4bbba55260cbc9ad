/*
 * Strongly typed wrappers, built on the LinqToXsd runtime, expose the attributes and child
 * elements of several XML configuration elements as .NET properties. ExternalValidationRequest
 * holds AuthRequestParameter children and a BodyTemplate child, and ExternalAuthResponse holds
 * AuthResponseProperty children. AuthRequestParameter, AuthResponseProperty and AccessToken carry
 * attributes only. A wrapper is obtained by an explicit cast from an XElement, and its properties
 * read and write that element's attributes and children. Static element dictionaries and content
 * models tell the runtime which child names map to which wrapper type and in what order. The last
 * four classes only hold static enumeration validators for string values.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using Xml.Schema.Linq;
using System.Diagnostics;
namespace WelreRio.Bridge.AspNetCore.DataModel.Configuration
{
	/// <summary>
	/// Wraps an element with Url and Method attributes and a sequence of Parameter children
	/// followed by a BodyTemplate child; all names are unqualified, so namespaced elements or
	/// attributes would not match.
	/// </summary>
	public class ExternalValidationRequest : XTypedElement, IXMetaData
	{
		#region Fields
		/// <summary>
		/// Cached list over the Parameter children; it is null until the Parameter getter first
		/// runs, and again after null is assigned.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XTypedList<AuthRequestParameter> ParameterField;
		/// <summary>
		/// Fallback returned by Method when the element has no Method attribute; it is static, so
		/// every instance shares it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string MethodDefaultValue = "post";
		#endregion
		
		#region Conversion operators
		/// <summary>
		/// Converts an XElement to this wrapper type through the shared LinqToXsdTypeManager; the
		/// cast is explicit, so callers must write it out.
		/// </summary>
		public static explicit operator ExternalValidationRequest(XElement xe)
		{
			return XTypedServices.ToXTypedElement<ExternalValidationRequest>(xe, LinqToXsdTypeManager.Instance);
		}
		#endregion
		
		#region Content model related members
		/// <summary>
		/// Maps each child element name this type models to the wrapper type the runtime builds for
		/// it; filled once by BuildElementDictionary and shared by all instances.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();
		
		/// <summary>
		/// Describes the child order for the runtime; assigned once in the static constructor and
		/// handed out by GetContentModel.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static ContentModelEntity contentModel;
		/// <summary>
		/// Runs once, before the type is first used. The dictionary's field initializer has already
		/// run by then, so the Add calls reach a non-null dictionary, and because the body runs
		/// only once they never meet a duplicate key, which Add would reject by throwing. If this
		/// constructor throws, later uses of the type fail with TypeInitializationException.
		/// </summary>
		static ExternalValidationRequest()
		{
			BuildElementDictionary();
			// Sequence of Parameter then BodyTemplate, both in the empty namespace; these names
			// must match the dictionary keys exactly.
			contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {new NamedContentModelEntity(XName.Get("Parameter", "")), new NamedContentModelEntity(XName.Get("BodyTemplate", ""))});
		}
		private static void BuildElementDictionary()
		{
			// Parameter children are materialized as AuthRequestParameter wrappers.
			localElementDictionary.Add(XName.Get("Parameter", ""), typeof(AuthRequestParameter));
			// BodyTemplate maps to the base XTypedElement, so no specific typed model is applied
			// to its content.
			localElementDictionary.Add(XName.Get("BodyTemplate", ""), typeof(XTypedElement));
		}
		#endregion
		
		public ExternalValidationRequest()
		{
		}
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating local element Parameter
		/// </summary>
		/// <remarks>
		/// Represents XSD local element {Parameter}.
		/// </remarks>
		public IList<AuthRequestParameter> Parameter
		{
			// Builds the list lazily on first read and then caches it. The list is constructed
			// with this element and the unqualified name Parameter, so it is tied to this
			// element's Parameter children rather than being a free-standing collection.
			get
			{
				if (object.ReferenceEquals(ParameterField, null))
				{
					ParameterField = new XTypedList<AuthRequestParameter>(
						this, LinqToXsdTypeManager.Instance, XName.Get("Parameter", ""));
				}
				return ParameterField;
			}
			set
			{
				// Null only drops the cached list; the next get constructs a fresh list over this
				// element again.
				if (value == null)
				{
					ParameterField = null;
				}
				else
				{
					// The first non-null assignment builds the list from value with Initialize;
					// later assignments reuse the cached list and replace its contents through
					// SetList.
					if (object.ReferenceEquals(ParameterField, null))
					{
						ParameterField = XTypedList<AuthRequestParameter>.Initialize(
							this, 
							LinqToXsdTypeManager.Instance, 
							value, XName.Get("Parameter", ""));
					}
					else
					{
						XTypedServices.SetList(ParameterField, value);
					}
				}
			}
		}
		
		/// <summary>
		/// Property representing local element BodyTemplate
		/// </summary>
		/// <remarks>
		/// Represents XSD local element {BodyTemplate}.
		/// </remarks>
		public XTypedElement BodyTemplate
		{
			get
			{
				// Looks the child up by its unqualified name; the cast matches the XTypedElement
				// type that the dictionary registers for BodyTemplate.
				return (XTypedElement)GetElement(XName.Get("BodyTemplate", ""));
			}
			set
			{
				// Stores value as the BodyTemplate child under the same unqualified name the
				// getter reads.
				SetElement(XName.Get("BodyTemplate", ""), value);
			}
		}
		#endregion
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating attribute Url
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Url}.
		/// </remarks>
		public string Url
		{
			get
			{
				// Parsed as a plain XSD string; no default is passed, unlike Method, so nothing is
				// substituted for a missing Url.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Url", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("Url", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute Method
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Method}.
		/// </remarks>
		public string Method
		{
			get
			{
				// The third argument supplies the fallback. Example: an element with no Method
				// attribute yields "post", while Method="get" yields "get".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Method", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, MethodDefaultValue);
			}
			set
			{
				// The getter never writes its default back, so an element that was only read keeps
				// no Method attribute and keeps reporting "post".
				SetAttribute(XName.Get("Method", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		#endregion
		
		#region IXMetaData Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
		{
			get
			{
				// Hands the runtime the static dictionary, so every instance reports the same map.
				return localElementDictionary;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XName IXMetaData.SchemaName
		{
			get
			{
				// Element name in the empty namespace, matching the unqualified names used
				// throughout.
				return XName.Get("ExternalValidationRequest", "");
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SchemaOrigin IXMetaData.TypeOrigin
		{
			get
			{
				return SchemaOrigin.CS;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ILinqToXsdTypeManager IXMetaData.TypeManager
		{
			get
			{
				// Each wrapper in this document returns the same singleton type manager.
				return LinqToXsdTypeManager.Instance;
			}
		}
		#endregion
		
		#region IHasXTypedServices Members
		public override XTypedElement Clone()
		{
			// Copies through CloneXTypedElement with this type as the argument, so the result can
			// be cast back to ExternalValidationRequest.
			return XTypedServices.CloneXTypedElement<ExternalValidationRequest>(this);
		}
		#endregion
		ContentModelEntity IXMetaData.GetContentModel()
		{
			// Returns the sequence built in the static constructor.
			return contentModel;
		}
	}
	/// <summary>
	/// Wraps an element with Format, UserIdPropertyName and UserIdSource attributes and a sequence
	/// of RequiredProperty children, each materialized as an AuthResponseProperty.
	/// </summary>
	public class ExternalAuthResponse : XTypedElement, IXMetaData
	{
		#region Fields
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XTypedList<AuthResponseProperty> RequiredPropertyField;
		/// <summary>
		/// Fallback returned by Format when the element has no Format attribute.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string FormatDefaultValue = "json";
		#endregion
		
		#region Conversion operators
		public static explicit operator ExternalAuthResponse(XElement xe)
		{
			return XTypedServices.ToXTypedElement<ExternalAuthResponse>(xe, LinqToXsdTypeManager.Instance);
		}
		#endregion
		
		#region Content model related members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static Dictionary<XName, Type> localElementDictionary = new Dictionary<XName, Type>();
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static ContentModelEntity contentModel;
		/// <summary>
		/// Same steps as in ExternalValidationRequest: the dictionary is filled first, then a
		/// sequence content model naming only RequiredProperty is built.
		/// </summary>
		static ExternalAuthResponse()
		{
			BuildElementDictionary();
			contentModel = new SequenceContentModelEntity(new ContentModelEntity[] {new NamedContentModelEntity(XName.Get("RequiredProperty", ""))});
		}
		private static void BuildElementDictionary()
		{
			localElementDictionary.Add(XName.Get("RequiredProperty", ""), typeof(AuthResponseProperty));
		}
		#endregion
		
		public ExternalAuthResponse()
		{
		}
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating local element RequiredProperty
		/// </summary>
		/// <remarks>
		/// Represents XSD local element {RequiredProperty}.
		/// </remarks>
		public IList<AuthResponseProperty> RequiredProperty
		{
			get
			{
				// Lazily creates a list tied to this element and the unqualified name
				// RequiredProperty, then caches it for later reads.
				if (object.ReferenceEquals(RequiredPropertyField, null))
				{
					RequiredPropertyField = new XTypedList<AuthResponseProperty>(
						this, LinqToXsdTypeManager.Instance, XName.Get("RequiredProperty", ""));
				}
				return RequiredPropertyField;
			}
			set
			{
				// Null discards the cached list; a non-null value either initializes a new list
				// from value or replaces the contents of the cached one.
				if (value == null)
				{
					RequiredPropertyField = null;
				}
				else
				{
					if (object.ReferenceEquals(RequiredPropertyField, null))
					{
						RequiredPropertyField = XTypedList<AuthResponseProperty>.Initialize(
							this, 
							LinqToXsdTypeManager.Instance, 
							value, XName.Get("RequiredProperty", ""));
					}
					else
					{
						XTypedServices.SetList(RequiredPropertyField, value);
					}
				}
			}
		}
		#endregion
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating attribute Format
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Format}.
		/// </remarks>
		public string Format
		{
			get
			{
				// Example: with no Format attribute this returns "json"; with Format="xml" it
				// returns "xml".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Format", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, FormatDefaultValue);
			}
			set
			{
				SetAttribute(XName.Get("Format", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute UserIdPropertyName
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {UserIdPropertyName}.
		/// </remarks>
		public string UserIdPropertyName
		{
			get
			{
				// No default is passed, so a missing UserIdPropertyName is not replaced by a fixed
				// value.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("UserIdPropertyName", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("UserIdPropertyName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute UserIdSource
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {UserIdSource}.
		/// </remarks>
		public string UserIdSource
		{
			get
			{
				// Like UserIdPropertyName, this attribute has no fallback value.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("UserIdSource", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("UserIdSource", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		#endregion
		
		#region IXMetaData Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Dictionary<XName, Type> IXMetaData.LocalElementsDictionary
		{
			get
			{
				return localElementDictionary;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XName IXMetaData.SchemaName
		{
			get
			{
				// Element name in the empty namespace.
				return XName.Get("ExternalAuthResponse", "");
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SchemaOrigin IXMetaData.TypeOrigin
		{
			get
			{
				return SchemaOrigin.CS;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ILinqToXsdTypeManager IXMetaData.TypeManager
		{
			get
			{
				return LinqToXsdTypeManager.Instance;
			}
		}
		#endregion
		
		#region IHasXTypedServices Members
		public override XTypedElement Clone()
		{
			// Typed copy of this wrapper, castable back to ExternalAuthResponse.
			return XTypedServices.CloneXTypedElement<ExternalAuthResponse>(this);
		}
		#endregion
		ContentModelEntity IXMetaData.GetContentModel()
		{
			return contentModel;
		}
	}
	/// <summary>
	/// Attribute-only wrapper with Name, ReadFrom, WriteTo, Value and AuthParameterName; it defines
	/// no element dictionary and reports the default content model.
	/// </summary>
	public class AuthRequestParameter : XTypedElement, IXMetaData
	{
		#region Fields
		/// <summary>
		/// Fallback for ReadFrom when the attribute is absent.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string ReadFromDefaultValue = "anywhere";
		/// <summary>
		/// Fallback for WriteTo; "querystring" is also one of the values
		/// AuthRequestParameterValueSource enumerates.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string WriteToDefaultValue = "querystring";
		#endregion
		
		#region Conversion operators
		public static explicit operator AuthRequestParameter(XElement xe)
		{
			// Explicit conversion from an XElement through the shared type manager.
			return XTypedServices.ToXTypedElement<AuthRequestParameter>(xe, LinqToXsdTypeManager.Instance);
		}
		#endregion
		
		public AuthRequestParameter()
		{
		}
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating attribute Name
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Name}.
		/// </remarks>
		public string Name
		{
			get
			{
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Name", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute ReadFrom
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {ReadFrom}.
		/// </remarks>
		public string ReadFrom
		{
			get
			{
				// An element without ReadFrom reports "anywhere".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("ReadFrom", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, ReadFromDefaultValue);
			}
			set
			{
				SetAttribute(XName.Get("ReadFrom", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute WriteTo
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {WriteTo}.
		/// </remarks>
		public string WriteTo
		{
			get
			{
				// An element without WriteTo reports "querystring".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("WriteTo", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, WriteToDefaultValue);
			}
			set
			{
				SetAttribute(XName.Get("WriteTo", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute Value
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Value}.
		/// </remarks>
		public string Value
		{
			get
			{
				// No default, so a missing Value attribute is not replaced.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Value", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("Value", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute AuthParameterName
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {AuthParameterName}.
		/// </remarks>
		public string AuthParameterName
		{
			get
			{
				// No default is passed for AuthParameterName either.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("AuthParameterName", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("AuthParameterName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		#endregion
		
		#region IXMetaData Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XName IXMetaData.SchemaName
		{
			get
			{
				// Element name in the empty namespace.
				return XName.Get("AuthRequestParameter", "");
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SchemaOrigin IXMetaData.TypeOrigin
		{
			get
			{
				return SchemaOrigin.CS;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ILinqToXsdTypeManager IXMetaData.TypeManager
		{
			get
			{
				return LinqToXsdTypeManager.Instance;
			}
		}
		#endregion
		
		#region IHasXTypedServices Members
		public override XTypedElement Clone()
		{
			return XTypedServices.CloneXTypedElement<AuthRequestParameter>(this);
		}
		#endregion
		ContentModelEntity IXMetaData.GetContentModel()
		{
			// The default content model means no child elements are modeled; this type is
			// described by its attributes alone.
			return ContentModelEntity.Default;
		}
	}
	/// <summary>
	/// Attribute-only wrapper with Name, ReadFrom and ExpectedValue; unlike AuthRequestParameter,
	/// its ReadFrom has no fallback value.
	/// </summary>
	public class AuthResponseProperty : XTypedElement, IXMetaData
	{
		#region Conversion operators
		public static explicit operator AuthResponseProperty(XElement xe)
		{
			return XTypedServices.ToXTypedElement<AuthResponseProperty>(xe, LinqToXsdTypeManager.Instance);
		}
		#endregion
		
		public AuthResponseProperty()
		{
		}
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating attribute Name
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Name}.
		/// </remarks>
		public string Name
		{
			get
			{
				// Parsed as a plain XSD string with no default.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Name", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("Name", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute ReadFrom
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {ReadFrom}.
		/// </remarks>
		public string ReadFrom
		{
			get
			{
				// No default here, so an absent ReadFrom is not replaced by "anywhere" as it is in
				// AuthRequestParameter.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("ReadFrom", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("ReadFrom", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute ExpectedValue
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {ExpectedValue}.
		/// </remarks>
		public string ExpectedValue
		{
			get
			{
				// ExpectedValue likewise has no fallback.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("ExpectedValue", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("ExpectedValue", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		#endregion
		
		#region IXMetaData Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XName IXMetaData.SchemaName
		{
			get
			{
				// Element name in the empty namespace.
				return XName.Get("AuthResponseProperty", "");
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SchemaOrigin IXMetaData.TypeOrigin
		{
			get
			{
				return SchemaOrigin.CS;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ILinqToXsdTypeManager IXMetaData.TypeManager
		{
			get
			{
				return LinqToXsdTypeManager.Instance;
			}
		}
		#endregion
		
		#region IHasXTypedServices Members
		public override XTypedElement Clone()
		{
			return XTypedServices.CloneXTypedElement<AuthResponseProperty>(this);
		}
		#endregion
		ContentModelEntity IXMetaData.GetContentModel()
		{
			// No child elements are modeled for this type.
			return ContentModelEntity.Default;
		}
	}
	/// <summary>
	/// Attribute-only wrapper with PropertyName, Source, SigningAlgorithm and an integer Lifetime;
	/// three of the four attributes have fallbacks.
	/// </summary>
	public class AccessToken : XTypedElement, IXMetaData
	{
		#region Fields
		/// <summary>
		/// Fallback for Source; "cookies" is also one of the values AccessTokenValueSource
		/// enumerates.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string SourceDefaultValue = "cookies";
		/// <summary>
		/// Fallback for SigningAlgorithm when the attribute is absent.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static string SigningAlgorithmDefaultValue = "HS256";
		/// <summary>
		/// XmlConvert.ToInt32 parses the literal by XML Schema integer rules once, during type
		/// initialization, giving 3000; a malformed literal here would make the type initializer
		/// fail.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static int LifetimeDefaultValue = XmlConvert.ToInt32("3000");
		#endregion
		
		#region Conversion operators
		public static explicit operator AccessToken(XElement xe)
		{
			return XTypedServices.ToXTypedElement<AccessToken>(xe, LinqToXsdTypeManager.Instance);
		}
		#endregion
		
		public AccessToken()
		{
		}
		#region XObject content accessor properties
		/// <summary>
		/// Property for manipulating attribute PropertyName
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {PropertyName}.
		/// </remarks>
		public string PropertyName
		{
			get
			{
				// No default, so a missing PropertyName is not replaced.
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("PropertyName", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
			set
			{
				SetAttribute(XName.Get("PropertyName", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute Source
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Source}.
		/// </remarks>
		public string Source
		{
			get
			{
				// Example: no Source attribute yields "cookies"; Source="http-header" yields
				// "http-header".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("Source", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, SourceDefaultValue);
			}
			set
			{
				SetAttribute(XName.Get("Source", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute SigningAlgorithm
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {SigningAlgorithm}.
		/// </remarks>
		public string SigningAlgorithm
		{
			get
			{
				// An element without SigningAlgorithm reports "HS256".
				return XTypedServices.ParseValue<string>(Attribute(XName.Get("SigningAlgorithm", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype, SigningAlgorithmDefaultValue);
			}
			set
			{
				SetAttribute(XName.Get("SigningAlgorithm", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String).Datatype);
			}
		}
		
		/// <summary>
		/// Property for manipulating attribute Lifetime
		/// </summary>
		/// <remarks>
		/// Represents XSD attribute {Lifetime}.
		/// </remarks>
		public int Lifetime
		{
			get
			{
				// Parsed with the XSD int datatype, so the attribute text is converted to an int;
				// an absent attribute yields 3000.
				return XTypedServices.ParseValue<int>(Attribute(XName.Get("Lifetime", "")), XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype, LifetimeDefaultValue);
			}
			set
			{
				// Written through the XSD int datatype, so the attribute stores the number's XML
				// text form.
				SetAttribute(XName.Get("Lifetime", ""), value, XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.Int).Datatype);
			}
		}
		#endregion
		
		#region IXMetaData Members
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		XName IXMetaData.SchemaName
		{
			get
			{
				// Element name in the empty namespace.
				return XName.Get("AccessToken", "");
			}
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		SchemaOrigin IXMetaData.TypeOrigin
		{
			get
			{
				return SchemaOrigin.CS;
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		ILinqToXsdTypeManager IXMetaData.TypeManager
		{
			get
			{
				return LinqToXsdTypeManager.Instance;
			}
		}
		#endregion
		
		#region IHasXTypedServices Members
		public override XTypedElement Clone()
		{
			// Typed copy of this wrapper, castable back to AccessToken.
			return XTypedServices.CloneXTypedElement<AccessToken>(this);
		}
		#endregion
		ContentModelEntity IXMetaData.GetContentModel()
		{
			// No child elements are modeled for this type.
			return ContentModelEntity.Default;
		}
	}
	/// <summary>
	/// The private constructor prevents instances; the class exists only to hold its static
	/// validator.
	/// </summary>
	public sealed class AuthRequestParameterValueSource
	{
		AuthRequestParameterValueSource() { }
		/// <summary>
		/// Atomic validator over the built-in XSD string whose Enumeration facet admits only
		/// "querystring", "http-header" and "body-template". The remaining facet arguments are zero
		/// or null, and the whitespace mode is Preserve, so the value is not normalized before
		/// comparison; " querystring" with a leading space would not equal the listed value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(
		XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String),
		new RestrictionFacets(
			RestrictionFlags.Enumeration, 
			new object[] { 
				"querystring", "http-header", "body-template" }, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve)
	);
	}
	public sealed class AuthResponseValueSource
	{
		/// <summary>
		/// Private constructor; only the static validator is used.
		/// </summary>
		AuthResponseValueSource() { }
		/// <summary>
		/// Same construction as AuthRequestParameterValueSource, but the Enumeration facet admits
		/// just the two values "http-header" and "body".
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(
		XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String),
		new RestrictionFacets(
			RestrictionFlags.Enumeration, 
			new object[] { 
				"http-header", "body" }, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve)
	);
	}
	public sealed class AccessTokenValueSource
	{
		/// <summary>
		/// Private constructor; only the static validator is used.
		/// </summary>
		AccessTokenValueSource() { }
		/// <summary>
		/// Enumeration over "querystring", "http-header" and "cookies", with whitespace preserved
		/// as in the other validators.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(
		XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String),
		new RestrictionFacets(
			RestrictionFlags.Enumeration, 
			new object[] { 
				"querystring", "http-header", "cookies" }, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve)
	);
	}
	public sealed class SecretKeyValueSource
	{
		/// <summary>
		/// Private constructor; only the static validator is used.
		/// </summary>
		SecretKeyValueSource() { }
		/// <summary>
		/// The widest of the four enumerations, admitting six strings from "querystring" through
		/// "json-body"; matching is against the unnormalized string, since whitespace is preserved.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static SimpleTypeValidator TypeDefinition = new AtomicSimpleTypeValidator(
		XmlSchemaType.GetBuiltInSimpleType(XmlTypeCode.String),
		new RestrictionFacets(
			RestrictionFlags.Enumeration, 
			new object[] { 
				"querystring", "http-header", "form-data", "url-path", "xml-body", "json-body" }, 0, 0, null, null, 0, null, null, 0, null, 0, XmlSchemaWhiteSpace.Preserve)
	);
	}
}
