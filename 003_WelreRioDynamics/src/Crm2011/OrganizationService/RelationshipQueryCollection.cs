namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="RelationshipQueryCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfRelationshipQueryBaseX_PsK4FkN")]
    [System.SerializableAttribute()]
    public class RelationshipQueryCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<WelreRio.Dynamics.Crm2011.OrganizationService.Relationship, WelreRio.Dynamics.Crm2011.OrganizationService.QueryBase>> {
    }
}
