namespace WelreRio.Rest.Configuration {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    using System.Linq;
    
    
    [System.Xml.Serialization.XmlType(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileManagerRoot {

        private FileManagerListing[] listingField;

        private string nameField;

        private string getPathField;

        private string uploadFileField;

        private string downloadFileField;

        private string setFileTimeField;

        private string createDirectoryField;

        private string deleteDirectoryField;

        private string deleteFileField;

        private string renameFileField;

        private string getListingField;

        private string setOptionsField;

        private bool flatNamespaceField;

        public FileManagerRoot() {
        }

        [System.Xml.Serialization.XmlElementAttribute("Listing")]
        public FileManagerListing[] Listing {
            get {
                return this.listingField;
            }
            set {
                this.listingField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GetPath {
            get {
                return this.getPathField;
            }
            set {
                this.getPathField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string UploadFile {
            get {
                return this.uploadFileField;
            }
            set {
                this.uploadFileField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DownloadFile {
            get {
                return this.downloadFileField;
            }
            set {
                this.downloadFileField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SetFileTime {
            get {
                return this.setFileTimeField;
            }
            set {
                this.setFileTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CreateDirectory {
            get {
                return this.createDirectoryField;
            }
            set {
                this.createDirectoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DeleteDirectory {
            get {
                return this.deleteDirectoryField;
            }
            set {
                this.deleteDirectoryField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string DeleteFile {
            get {
                return this.deleteFileField;
            }
            set {
                this.deleteFileField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RenameFile {
            get {
                return this.renameFileField;
            }
            set {
                this.renameFileField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string GetListing {
            get {
                return this.getListingField;
            }
            set {
                this.getListingField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SetOptions {
            get {
                return this.setOptionsField;
            }
            set {
                this.setOptionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool FlatNamespace {
            get {
                return this.flatNamespaceField;
            }
            set {
                this.flatNamespaceField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Get : RestRequest {

        private string itemField;

        private string valueField;

        public Get() {
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Input {
        
        private Case[] caseField;

        public Input() {
        }

        [System.Xml.Serialization.XmlElementAttribute("Case")]
        public Case[] Case {
            get {
                return this.caseField;
            }
            set {
                this.caseField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Iterator {
        
        private IteratorNext nextField;

        public Iterator() {
        }

        public IteratorNext Next {
            get {
                return this.nextField;
            }
            set {
                this.nextField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IteratorInitialization : RestRequest {
        
        private string resultField;

        public IteratorInitialization() {
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IteratorNext {
        
        private string documentationField;

        private IteratorInitialization initializationField;

        private string valueField;

        public IteratorNext() {
        }

        public string Documentation {
            get {
                return this.documentationField;
            }
            set {
                this.documentationField = value;
            }
        }

        public IteratorInitialization Initialization {
            get {
                return this.initializationField;
            }
            set {
                this.initializationField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Module {
        
        private string nameField;

        private string valueField;

        public Module() {
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Read : RestRequest {

        private Iterator iteratorField;

        private UserParameter[] userField;

        private string idField;

        private string labelField;

        private string resultField;

        public Read() {
        }

        public Iterator Iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Parameter", IsNullable=false)]
        public UserParameter[] User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Resource {

        private string documentationField;

        private Service serviceField;

        private Fields fieldsField;

        private Read[] readField;

        private Create createField;

        private Update updateField;

        private Delete deleteField;

        private Upsert upsertField;
        
        private string nameField;

        private string propertiesField;

        private string templateField;

        private string alterField;

        private string canReadField;

        private string canCreateField;

        private string canUpdateField;

        private string canDeleteField;

        private string canUpsertField;

        public Resource() {
            this.canReadField = "true";
            this.canCreateField = "true";
            this.canUpdateField = "true";
            this.canDeleteField = "true";
            this.canUpsertField = "true";
        }
        
        public string Documentation {
            get {
                return this.documentationField;
            }
            set {
                this.documentationField = value;
            }
        }

        public Service Service {
            get {
                return this.serviceField;
            }
            set {
                this.serviceField = value;
            }
        }

        public Fields Fields {
            get {
                return this.fieldsField;
            }
            set {
                this.fieldsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Read")]
        public Read[] Read {
            get {
                return this.readField;
            }
            set {
                this.readField = value;
            }
        }

        public Create Create {
            get {
                return this.createField;
            }
            set {
                this.createField = value;
            }
        }

        public Update Update {
            get {
                return this.updateField;
            }
            set {
                this.updateField = value;
            }
        }

        public Delete Delete {
            get {
                return this.deleteField;
            }
            set {
                this.deleteField = value;
            }
        }

        public Upsert Upsert {
            get {
                return this.upsertField;
            }
            set {
                this.upsertField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Properties {
            get {
                return this.propertiesField;
            }
            set {
                this.propertiesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Alter {
            get {
                return this.alterField;
            }
            set {
                this.alterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string CanRead {
            get {
                return this.canReadField;
            }
            set {
                this.canReadField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string CanCreate {
            get {
                return this.canCreateField;
            }
            set {
                this.canCreateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string CanUpdate {
            get {
                return this.canUpdateField;
            }
            set {
                this.canUpdateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string CanDelete {
            get {
                return this.canDeleteField;
            }
            set {
                this.canDeleteField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("true")]
        public string CanUpsert {
            get {
                return this.canUpsertField;
            }
            set {
                this.canUpsertField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable=false)]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Resources {
        
        private Template templateField;

        private Resource[] resourceField;

        private ExternalResource[] externalField;

        public Resources() {
        }

        public Template Template {
            get {
                return this.templateField;
            }
            set {
                this.templateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Resource")]
        public Resource[] Resource {
            get {
                return this.resourceField;
            }
            set {
                this.resourceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("External")]
        public ExternalResource[] External {
            get {
                return this.externalField;
            }
            set {
                this.externalField = value;
            }
        }
    }
    
    public static class RestConfigurationExtensions {
        
        public static string GetDescription(this Field field) {
            var result = new System.Text.StringBuilder(field.Name);
            
            if (!String.IsNullOrEmpty(field.Template))
                result.Append(" (Template: " + field.Template + ")");
            
            if (!String.IsNullOrEmpty(field.DataType))
                result.Append(field.Length == null ? " (DataType: " + field.DataType + ")" : " (DataType: " + field.DataType + "(" + field.Length + "))");
            
            if (field.IsKey == "true")
                result.Append(" <<Key>>");
            
            if (field.IsArray == "true")
                result.Append(" [Array]");
            
            if (field.ReadOnly == "true")
                result.Append(" [Read Only]");

            if (field.Composite == "true")
                result.Append(" [Composite]");
            
            if (field.Component != null)
                result.Append(" <<Component>>");
            
            if (field.Get != null)
                result.Append(" <<Get>>");
            
            if (field.Set != null)
                result.Append(" <<Set>>");
            
            return result.ToString();
        }

        public static string GetDescription(this Read read) {
            return string.IsNullOrEmpty(read.Label)
                ? string.IsNullOrEmpty(read.Id)
                    ? "REMOVE ME"
                    : read.Id
                : read.Id + " (" + read.Label + ")";
        }

        public static ErrorHandling GetOrCreateErrorHandling(this Service service) {
            if (service.ErrorHandling == null)
                service.ErrorHandling = new ErrorHandling();
            return service.ErrorHandling;
        }

        public static ErrorHandling GetOrCreateErrorHandling(this Action action) {
            if (action.ErrorHandling == null)
                action.ErrorHandling = new ErrorHandling();
            return action.ErrorHandling;
        }

        public static AuthorizedAuthentication GetOrCreateAuthorized(this TokenAuthentication tokenAuthentication) {
            if (tokenAuthentication.Authorized == null)
                tokenAuthentication.Authorized = new AuthorizedAuthentication();
            return tokenAuthentication.Authorized;
        }

        public static TokenRefresh GetOrCreateTokenRefresh(this TokenAuthentication tokenAuthentication) {
            if (tokenAuthentication.Refresh == null)
                tokenAuthentication.Refresh = new TokenRefresh();
            return tokenAuthentication.Refresh;
        }

        public static Resources GetOrCreateResources(this ConnectionManager connectionManager) {
            if (connectionManager.Resources == null)
                connectionManager.Resources = new Resources();
            return connectionManager.Resources;
        }

        public static Template GetOrCreateTemplate(this Resources resources) {
            if (resources.Template == null)
                resources.Template = new Template();
            return resources.Template;
        }

        public static Fields GetOrCreateFields(this Resource resource) {
            if (resource.Fields == null)
                resource.Fields = new Fields();
            return resource.Fields;
        }

        public static Create GetOrCreateCreate(this Resource resource) {
            if (resource.Create == null)
                resource.Create = new Create();
            return resource.Create;
        }

        public static Update GetOrCreateUpdate(this Resource resource) {
            if (resource.Update == null)
                resource.Update = new Update();
            return resource.Update;
        }

        public static Delete GetOrCreateDelete(this Resource resource) {
            if (resource.Delete == null)
                resource.Delete = new Delete();
            return resource.Delete;
        }

        public static Upsert GetOrCreateUpsert(this Resource resource) {
            if (resource.Upsert == null)
                resource.Upsert = new Upsert();
            return resource.Upsert;
        }

        public static Get GetOrCreateGet(this Field field) {
            if (field.Get == null) field.Get = new Get();
            return field.Get;
        }

        public static Set GetOrCreateSet(this Field field) {
            if (field.Set == null) field.Set = new Set();
            return field.Set;
        }


        public static bool IsEmpty(this TokenAuthentication token) {
            return AreAllPropertiesEmptyOrDefault(token, null);
        }

        public static bool IsEmpty(this AuthorizedAuthentication auth) {
            return AreAllPropertiesEmptyOrDefault(auth, null);
        }

        public static bool IsEmpty(this TokenRefresh refreshToken) {
            return AreAllPropertiesEmptyOrDefault(refreshToken, null);
        }

        public static bool IsEmpty(this ErrorHandling errorHandling) {
            return AreAllPropertiesEmptyOrDefault(errorHandling, null);
        }

        public static bool IsEmpty(this Resource resource) {
            return AreAllPropertiesEmptyOrDefault(resource, new []{ "Name" });
        }

        public static bool IsEmpty(this Read readEndpoint) {
            return AreAllPropertiesEmptyOrDefault(readEndpoint, null);
        }
        
        public static bool IsEmpty(this Action actionEndpoint) {
            return AreAllPropertiesEmptyOrDefault(actionEndpoint, null);
        }
        
        public static bool IsEmpty(this Iterator iterator) {
            return AreAllPropertiesEmptyOrDefault(iterator, null);
        }
        
        public static bool IsEmpty(this IteratorInitialization iteratorInitialization) {
            return AreAllPropertiesEmptyOrDefault(iteratorInitialization, null);
        }
        
        public static bool IsEmpty(this Fields fields) {
            return AreAllPropertiesEmptyOrDefault(fields, null);
        }
        
        public static bool IsEmpty(this Field field) {
            return AreAllPropertiesEmptyOrDefault(field, null);
        }
        
        public static bool IsEmpty(this Get get) {
            return AreAllPropertiesEmptyOrDefault(get, null);
        }

        public static bool IsEmpty(this Set set) {
            return AreAllPropertiesEmptyOrDefault(set, null);
        }

        public static bool IsEmpty(this UserParameter userParameter) {
            return AreAllPropertiesEmptyOrDefault(userParameter, new [] { "Name", "Label" });
        }

        public static bool IsEmpty(this RestParameter restParameter) {
            return AreAllPropertiesEmptyOrDefault(restParameter, null);
        }
        
        /// <summary>
        /// Check if all properties on target object are empty or default value
        /// </summary>
        public static bool AreAllPropertiesEmptyOrDefault(this object obj, string[] ignored = null) {
            if (null == obj)
                return false;

            if (obj is Array o)
                return 0 == o.Length;
            
            var type = obj.GetType();

            // create instance of default type only if parameterless constructor exists
            var defaultObject = null != type.GetConstructor(Type.EmptyTypes) ? Activator.CreateInstance(type) : null;

            foreach (var prop in type.GetProperties()) {
                if (null != ignored && ignored.Contains(prop.Name))
                    continue;

                if (!prop.CanRead)
                    continue;
                
                var value = prop.GetValue(obj, null);
                if (null == value)
                    continue;
                
                switch (value) {
                    // prop is a string
                    case string s:
                        // Empty or default string check
                        if (0 != s.Trim().Length && (null == defaultObject || !s.Equals(prop.GetValue(defaultObject, null))))
                            return false;
                        
                        continue;

                    // prop is a value type
                    case ValueType _ when null == defaultObject:
                        return false;

                    case ValueType _:
                        // check with default
                        var propDefaultValue = prop.GetValue(defaultObject, null);

                        if (!value.Equals(propDefaultValue))
                            return false;
                        continue;

                    default:
                        var isEmptyProp = AreAllPropertiesEmptyOrDefault(value);
                        if (!isEmptyProp)
                            return false;
                        continue;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Set all properties on target object to default values
        /// </summary>
        public static void SetPropertiesValuesToDefaults(this object obj) {
            // create default instance of type
            CopyProperties(Activator.CreateInstance(obj.GetType()), obj);
        }
        
        /// <summary>
        /// Copy all properties of source object to destination object
        /// </summary>
        public static void CopyProperties(this object source, object destination) {
            foreach (var prop in source.GetType().GetProperties()) {
                if (!prop.CanRead || !prop.CanWrite)
                    continue;

                prop.SetValue(destination, prop.GetValue(source, null), null);
            }
        }
    }
}
