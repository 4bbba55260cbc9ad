namespace WelreRio.Rest.Configuration {
    using System.Xml;
    using System.Xml.Serialization;

    // The classes of rcm-config-1.0.xsd that RestConfiguration.cs lacks, written from their callers:
    // attributes as strings (as the generated classes keep them), repeated elements as arrays.

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class ConnectionManager {
        public Service Service { get; set; }
        [XmlElement("Authentication")]
        public Authentication[] Authentication { get; set; }
        public Resources Resources { get; set; }
        [XmlElement("FileManager")]
        public FileManagerRoot[] FileManager { get; set; }
        [XmlElement("Script")]
        public Module[] Script { get; set; }
        [XmlAnyElement("Signature", Namespace="http://www.w3.org/2000/09/xmldsig#")]
        public XmlElement Signature { get; set; }
        [XmlAttribute()]
        public string Name { get; set; }
        [XmlAttribute()]
        public string RuntimeVersion { get; set; }
        [XmlAttribute()]
        public string Help { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Service {
        public ErrorHandling ErrorHandling { get; set; }
        [XmlAttribute()]
        public string EndPoint { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class ErrorHandling {
        public string Documentation { get; set; }
        [XmlAttribute()]
        public string Status { get; set; }
        [XmlAttribute()]
        public string Code { get; set; }
        [XmlAttribute()]
        public string List { get; set; }
        [XmlAttribute()]
        public string ErrorMessage { get; set; }
        [XmlAttribute()]
        public string SuccessMessage { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class RestParameter {
        public string Documentation { get; set; }
        [XmlAttribute()]
        public string Name { get; set; }
        [XmlAttribute()]
        public RestParameterType Type { get; set; }
        [XmlAttribute()]
        public string Value { get; set; }
        [XmlAttribute()]
        public string Default { get; set; }
        [XmlAttribute()]
        public string FileName { get; set; }
        [XmlAttribute()]
        public string MimeType { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class UserParameter {
        public string Documentation { get; set; }
        [XmlAttribute()]
        public string Name { get; set; }
        [XmlAttribute()]
        public UserParameterType Type { get; set; }
        [XmlAttribute()]
        public string Default { get; set; }
        [XmlAttribute()]
        public string Editor { get; set; }
        [XmlAttribute()]
        public bool Enumerable { get; set; }
        [XmlIgnore()]
        public bool EnumerableSpecified { get; set; }
        [XmlAttribute()]
        public string External { get; set; }
    }

    /// <summary>A request: URL, method and parameters; the base of every request element.</summary>
    [XmlInclude(typeof(Action))]
    [XmlInclude(typeof(Get))]
    [XmlInclude(typeof(Set))]
    [XmlInclude(typeof(Read))]
    [XmlInclude(typeof(IteratorInitialization))]
    [XmlInclude(typeof(ExternalResource))]
    [XmlInclude(typeof(TokenAuthentication))]
    [XmlInclude(typeof(TokenRefresh))]
    [XmlInclude(typeof(AuthorizedAuthentication))]
    [XmlInclude(typeof(TestRequest))]
    [XmlInclude(typeof(ExternalField))]
    [XmlInclude(typeof(Case))]
    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class RestRequest {
        public string Documentation { get; set; }
        [XmlElement("Parameter")]
        public RestParameter[] Parameters { get; set; }
        [XmlAttribute()]
        public string Url { get; set; }
        [XmlAttribute()]
        public methodType Method { get; set; }
        [XmlIgnore()]
        public bool MethodSpecified { get; set; }
    }

    /// <summary>A modifying request (create, update, delete, upsert).</summary>
    [XmlInclude(typeof(Create))]
    [XmlInclude(typeof(Update))]
    [XmlInclude(typeof(Delete))]
    [XmlInclude(typeof(Upsert))]
    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Action : RestRequest {
        public ErrorHandling ErrorHandling { get; set; }
        [XmlElement("User")]
        public UserParameter[] User { get; set; }
        [XmlAttribute()]
        public string Result { get; set; }
        [XmlAttribute()]
        public string ResultId { get; set; }
        [XmlAttribute()]
        public int BatchLimit { get; set; }
        [XmlIgnore()]
        public bool BatchLimitSpecified { get; set; }
        [XmlAttribute()]
        public bool BodyRequired { get; set; }
        [XmlIgnore()]
        public bool BodyRequiredSpecified { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Create : Action {
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Update : Action {
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Delete : Action {
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Upsert : Action {
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Set : RestRequest {
        [XmlArray("Input")]
        [XmlArrayItem("Case")]
        public Case[] Input { get; set; }
        [XmlAttribute()]
        public string Item { get; set; }
        [XmlAttribute()]
        public string Value { get; set; }
        [XmlAttribute()]
        public bool Regular { get; set; }
        [XmlIgnore()]
        public bool RegularSpecified { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Case : RestRequest {
        [XmlAttribute()]
        public string For { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Composition {
        [XmlElement("Component")]
        public Field[] Component { get; set; }
        public Get Get { get; set; }
        public Set Set { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Field {
        public string Documentation { get; set; }
        public Get Get { get; set; }
        public Set Set { get; set; }
        [XmlElement("Composition")]
        public Composition[] Composition { get; set; }
        [XmlElement("Component")]
        public Field[] Component { get; set; }
        [XmlAttribute()]
        public string Name { get; set; }
        [XmlAttribute()]
        public string Id { get; set; }
        [XmlAttribute()]
        public string Template { get; set; }
        [XmlAttribute()]
        public string DataType { get; set; }
        [XmlAttribute()]
        public string Length { get; set; }
        [XmlAttribute()]
        public string Precision { get; set; }
        [XmlAttribute()]
        public string Scale { get; set; }
        [XmlAttribute()]
        public string IsKey { get; set; }
        [XmlAttribute()]
        public string IsArray { get; set; }
        [XmlAttribute()]
        public string ReadOnly { get; set; }
        [XmlAttribute()]
        public string Composite { get; set; }
        [XmlAttribute()]
        public string AutoSelectForRead { get; set; }
        public Set Create { get; set; }
        public Set Update { get; set; }
        public Set Upsert { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class ExternalField : RestRequest {
        [XmlElement("Field")]
        public Field Field { get; set; }
        [XmlAttribute()]
        public string List { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Fields {
        public string Documentation { get; set; }
        [XmlElement("Field")]
        public Field[] Field { get; set; }
        [XmlElement("External")]
        public ExternalField[] External { get; set; }
        [XmlElement("Composition")]
        public Composition[] Composition { get; set; }
        [XmlAttribute()]
        public string Template { get; set; }
        [XmlAttribute()]
        public string CacheKey { get; set; }
        [XmlAttribute()]
        public string Sort { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [XmlRoot(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    public class Template {
        [XmlElement("Field")]
        public Field[] Field { get; set; }
        [XmlElement("Resource")]
        public Resource[] Resource { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class FileManagerListing {
        public FileManagerItem Item { get; set; }
        [XmlAttribute()]
        public string Resource { get; set; }
        [XmlAttribute()]
        public string Query { get; set; }
    }

    /// <summary>Expressions that read a file's properties from a listed item.</summary>
    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class FileManagerItem {
        [XmlAttribute()]
        public string FullName { get; set; }
        [XmlAttribute()]
        public string Size { get; set; }
        [XmlAttribute()]
        public string ModifiedTime { get; set; }
        [XmlAttribute()]
        public string CreatedTime { get; set; }
        [XmlAttribute()]
        public string IsDirectory { get; set; }
        [XmlAttribute()]
        public string Hash { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class ExternalResource : RestRequest {
        public Resource Resource { get; set; }
        [XmlAttribute()]
        public string List { get; set; }
        [XmlAttribute()]
        public string CreateOrAlter { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class Authentication {
        public string Documentation { get; set; }
        [XmlElement("User")]
        public UserParameter[] User { get; set; }
        [XmlElement("Parameter")]
        public RestParameter[] Parameters { get; set; }
        public TokenAuthentication Token { get; set; }
        public TestRequest Test { get; set; }
        [XmlAttribute()]
        public string Name { get; set; }
        [XmlAttribute()]
        public bool Cached { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class TokenAuthentication : RestRequest {
        public AuthorizedAuthentication Authorized { get; set; }
        public TokenRefresh Refresh { get; set; }
        [XmlAttribute()]
        public string Result { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class AuthorizedAuthentication : RestRequest {
        [XmlAttribute()]
        public string Id { get; set; }
        [XmlAttribute()]
        public string Result { get; set; }
        [XmlAttribute()]
        public string LocalListenUrl { get; set; }
    }

    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class TokenRefresh : RestRequest {
        [XmlAttribute()]
        public string Result { get; set; }
        [XmlAttribute()]
        public string Expiration { get; set; }
    }

    /// <summary>The request that tests an authentication; Result checks its response.</summary>
    [XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public class TestRequest : RestRequest {
        [XmlAttribute()]
        public string Result { get; set; }
    }
}
