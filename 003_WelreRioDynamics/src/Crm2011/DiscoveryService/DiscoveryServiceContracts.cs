namespace WelreRio.Dynamics.Crm2011.DiscoveryService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Services", ConfigurationName="IDiscoveryService")]
    public interface IDiscoveryService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IDiscoveryService/Execute", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IDiscoveryService/ExecuteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WelreRio.Dynamics.Crm2011.OrganizationService.DiscoveryServiceFault), Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IDiscoveryService/ExecuteDiscoveryServiceFaultFault", Name="DiscoveryServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
        DiscoveryResponse Execute(DiscoveryRequest request);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class _DiscoveryServiceClient : System.ServiceModel.ClientBase<IDiscoveryService>, IDiscoveryService {
        
        public _DiscoveryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public DiscoveryResponse Execute(DiscoveryRequest request) {
            return base.Channel.Execute(request);
        }
    }
}
