namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public DynamicsGP() {
            this.Url = global::WelreRio.Dynamics.Properties.Settings.Default.Dynamics_Gp_Service;
            // This assignment and the one above go through the Url and UseDefaultCredentials
            // properties declared below, not straight to the base class.
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                // This must come after the line above. That assignment marks the flag as explicit,
                // so resetting it here records the credentials as automatic, which lets a later
                // switch to a non-local Url remove them.
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // For a non-local address, the flag is marked explicit so the Url setter never
                // changes the credential setting on its own.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // The old address must be read before it is overwritten below. Credentials are
                // dropped only when moving from a local address to a non-local one, and only if no
                // caller has set them. Moving back to a local address never turns them on again.
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Any assignment, even of the current value, counts as the caller's choice. After
                // it, changing Url no longer touches the credentials.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
    
        public event GetBackOfficeRoleListCompletedEventHandler GetBackOfficeRoleListCompleted;

        public event GetBackOfficeRoleByKeyCompletedEventHandler GetBackOfficeRoleByKeyCompleted;
        
        public event CreateBusinessObjectUserAssignmentCompletedEventHandler CreateBusinessObjectUserAssignmentCompleted;
        
        public event CreateBackOfficeRoleAssignmentCompletedEventHandler CreateBackOfficeRoleAssignmentCompleted;
        
        public event DeleteBusinessObjectUserAssignmentCompletedEventHandler DeleteBusinessObjectUserAssignmentCompleted;
        
        public event GetBatchByKeyCompletedEventHandler GetBatchByKeyCompleted;
        
        public event GetBatchListCompletedEventHandler GetBatchListCompleted;
        
        public event GetBankByKeyCompletedEventHandler GetBankByKeyCompleted;
        
        public event GetBankListCompletedEventHandler GetBankListCompleted;
        
        public event GetCountryRegionCodeByKeyCompletedEventHandler GetCountryRegionCodeByKeyCompleted;
        
        public event GetCountryRegionCodeListCompletedEventHandler GetCountryRegionCodeListCompleted;
        
        public event GetGLAccountFormatListCompletedEventHandler GetGLAccountFormatListCompleted;
        
        public event GetPaymentCardTypeByKeyCompletedEventHandler GetPaymentCardTypeByKeyCompleted;
        
        public event GetPaymentCardTypeListCompletedEventHandler GetPaymentCardTypeListCompleted;
        
        public event GetPaymentTermsByKeyCompletedEventHandler GetPaymentTermsByKeyCompleted;
        
        public event GetPaymentTermsListCompletedEventHandler GetPaymentTermsListCompleted;
        
        public event GetSalespersonByKeyCompletedEventHandler GetSalespersonByKeyCompleted;
        
        public event GetSalespersonListCompletedEventHandler GetSalespersonListCompleted;
        
        public event GetSalesTerritoryByKeyCompletedEventHandler GetSalesTerritoryByKeyCompleted;
        
        public event GetSalesTerritoryListCompletedEventHandler GetSalesTerritoryListCompleted;
        
        public event GetShippingMethodByKeyCompletedEventHandler GetShippingMethodByKeyCompleted;
        
        public event GetShippingMethodListCompletedEventHandler GetShippingMethodListCompleted;
        
        public event GetCompanyByKeyCompletedEventHandler GetCompanyByKeyCompleted;
        
        public event GetCompanyAddressByKeyCompletedEventHandler GetCompanyAddressByKeyCompleted;
        
        public event GetCompanyListCompletedEventHandler GetCompanyListCompleted;
    }
}
