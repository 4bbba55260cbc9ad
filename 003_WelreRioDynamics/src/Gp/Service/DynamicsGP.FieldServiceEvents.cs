namespace WelreRio.Dynamics.Gp.Service {
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        

        
        public event GetBusinessObjectUserAssignmentListCompletedEventHandler GetBusinessObjectUserAssignmentListCompleted;
        
        public event GetUserAssignableBusinessObjectListCompletedEventHandler GetUserAssignableBusinessObjectListCompleted;
        
        public event GetBusinessObjectSummaryListCompletedEventHandler GetBusinessObjectSummaryListCompleted;
        
        public event GetBackOfficeRoleAssignmentListCompletedEventHandler GetBackOfficeRoleAssignmentListCompleted;
        
        public event GetChangedCurrencyKeyListCompletedEventHandler GetChangedCurrencyKeyListCompleted;
        
        public event GetChangedInternetAddressKeyListCompletedEventHandler GetChangedInternetAddressKeyListCompleted;

        public event CreateServiceEquipmentCompletedEventHandler CreateServiceEquipmentCompleted;
        
        public event UpdateServiceEquipmentCompletedEventHandler UpdateServiceEquipmentCompleted;
        
        public event GetServiceEquipmentByKeyCompletedEventHandler GetServiceEquipmentByKeyCompleted;
        
        public event GetServiceEquipmentListCompletedEventHandler GetServiceEquipmentListCompleted;
        
        public event CreateServiceQuoteCompletedEventHandler CreateServiceQuoteCompleted;
        
        public event UpdateServiceQuoteCompletedEventHandler UpdateServiceQuoteCompleted;
        
        public event GetServiceQuoteByKeyCompletedEventHandler GetServiceQuoteByKeyCompleted;
        
        public event GetServiceQuoteListCompletedEventHandler GetServiceQuoteListCompleted;
        
        public event CreateServiceCallCompletedEventHandler CreateServiceCallCompleted;
        
        public event UpdateServiceCallCompletedEventHandler UpdateServiceCallCompleted;
        
        public event GetServiceCallByKeyCompletedEventHandler GetServiceCallByKeyCompleted;
        
        public event GetServiceCallListCompletedEventHandler GetServiceCallListCompleted;
        
        public event CreateReturnMaterialAuthorizationCompletedEventHandler CreateReturnMaterialAuthorizationCompleted;
        
        public event UpdateReturnMaterialAuthorizationCompletedEventHandler UpdateReturnMaterialAuthorizationCompleted;
        
        public event GetReturnMaterialAuthorizationByKeyCompletedEventHandler GetReturnMaterialAuthorizationByKeyCompleted;
        
        public event GetReturnMaterialAuthorizationListCompletedEventHandler GetReturnMaterialAuthorizationListCompleted;
        
        public event CreateGLTransactionCompletedEventHandler CreateGLTransactionCompleted;
        
        public event CreateGLFixedAllocationAccountCompletedEventHandler CreateGLFixedAllocationAccountCompleted;
        
        public event CreateGLPostingAccountCompletedEventHandler CreateGLPostingAccountCompleted;
    }
}
