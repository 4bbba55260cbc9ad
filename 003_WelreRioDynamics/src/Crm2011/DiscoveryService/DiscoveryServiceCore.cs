namespace WelreRio.Dynamics.Crm2011.DiscoveryService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationDetail", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    [System.SerializableAttribute()]
    public partial class OrganizationDetail : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EndpointCollection EndpointsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EndpointCollection Endpoints {
            get {
                return this.EndpointsField;
            }
            set {
                this.EndpointsField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FriendlyNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FriendlyName {
            get {
                return this.FriendlyNameField;
            }
            set {
                this.FriendlyNameField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string OrganizationVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrganizationVersion {
            get {
                return this.OrganizationVersionField;
            }
            set {
                this.OrganizationVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UniqueNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueName {
            get {
                return this.UniqueNameField;
            }
            set {
                this.UniqueNameField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="EndpointCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery", ItemName="KeyValuePairOfEndpointTypestringztYlk6OT")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class EndpointCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<EndpointType, string>> {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EndpointType", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    public enum EndpointType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrganizationService,
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="OrganizationDetailCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery", ItemName="OrganizationDetail")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class OrganizationDetailCollection : System.Collections.Generic.List<OrganizationDetail> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RetrieveOrganizationsRequest", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    [System.SerializableAttribute()]
    public partial class RetrieveOrganizationsRequest : DiscoveryRequest {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RetrieveOrganizationsResponse", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    [System.SerializableAttribute()]
    public partial class RetrieveOrganizationsResponse : DiscoveryResponse {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OrganizationDetailCollection DetailsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OrganizationDetailCollection Details {
            get {
                return this.DetailsField;
            }
            set {
                this.DetailsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscoveryRequest", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RetrieveOrganizationsRequest))]
    public partial class DiscoveryRequest : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscoveryResponse", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Discovery")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(RetrieveOrganizationsResponse))]
    public partial class DiscoveryResponse : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
    }
    
}
