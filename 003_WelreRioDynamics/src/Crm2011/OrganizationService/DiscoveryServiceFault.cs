namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DiscoveryServiceFault", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public class DiscoveryServiceFault : WelreRio.Dynamics.Crm2011.OrganizationService.BaseServiceFault {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.DiscoveryServiceFault InnerFaultField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.DiscoveryServiceFault InnerFault {
            get {
                return this.InnerFaultField;
            }
            set {
                if ((object.ReferenceEquals(this.InnerFaultField, value) != true)) {
                    this.InnerFaultField = value;
                    this.RaisePropertyChanged("InnerFault");
                }
            }
        }
    }
}
