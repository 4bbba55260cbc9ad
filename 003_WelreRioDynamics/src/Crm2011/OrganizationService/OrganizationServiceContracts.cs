namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="ParameterCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class ParameterCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> {
        
        public object this[string key] {
            get {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    throw new System.Collections.Generic.KeyNotFoundException(key);
                }
                return this[i].Value;
            }
            set {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    this.Add(new System.Collections.Generic.KeyValuePair<string, object>(key, value));
                }
                else {
                    this[i] = new System.Collections.Generic.KeyValuePair<string, object>(key, value);
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Services", ConfigurationName="IOrganizationService")]
    public interface IOrganizationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/Execute", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/ExecuteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(OrganizationServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/ExecuteOrganizationServiceFaultFault", Name="OrganizationServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        OrganizationResponse Execute(OrganizationRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class _OrganizationServiceClient : System.ServiceModel.ClientBase<IOrganizationService>, IOrganizationService {
        
        public _OrganizationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public OrganizationResponse Execute(OrganizationRequest request) {
            return base.Channel.Execute(request);
        }
    }
}
