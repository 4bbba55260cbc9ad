/*
 * A SOAP web-service client whose endpoint address comes from the application settings, and whose
 * "use default credentials" choice follows where that address points. The constructor sets the
 * address and picks the credential mode. The hiding Url and UseDefaultCredentials properties share
 * a flag that records whether the credential mode was set by a caller or chosen automatically. Url
 * changes only switch the mode off when it was chosen automatically. Each asynchronous operation's
 * completion event stores its subscribers in a private delegate field through explicit add and
 * remove accessors.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private GetBackOfficeRoleListCompletedEventHandler getBackOfficeRoleListCompleted;
        private GetBackOfficeRoleByKeyCompletedEventHandler getBackOfficeRoleByKeyCompleted;
        private CreateBusinessObjectUserAssignmentCompletedEventHandler createBusinessObjectUserAssignmentCompleted;
        private CreateBackOfficeRoleAssignmentCompletedEventHandler createBackOfficeRoleAssignmentCompleted;
        private DeleteBusinessObjectUserAssignmentCompletedEventHandler deleteBusinessObjectUserAssignmentCompleted;
        private GetBatchByKeyCompletedEventHandler getBatchByKeyCompleted;
        private GetBatchListCompletedEventHandler getBatchListCompleted;
        private GetBankByKeyCompletedEventHandler getBankByKeyCompleted;
        private GetBankListCompletedEventHandler getBankListCompleted;
        private GetCountryRegionCodeByKeyCompletedEventHandler getCountryRegionCodeByKeyCompleted;
        private GetCountryRegionCodeListCompletedEventHandler getCountryRegionCodeListCompleted;
        private GetGLAccountFormatListCompletedEventHandler getGLAccountFormatListCompleted;
        private GetPaymentCardTypeByKeyCompletedEventHandler getPaymentCardTypeByKeyCompleted;
        private GetPaymentCardTypeListCompletedEventHandler getPaymentCardTypeListCompleted;
        private GetPaymentTermsByKeyCompletedEventHandler getPaymentTermsByKeyCompleted;
        private GetPaymentTermsListCompletedEventHandler getPaymentTermsListCompleted;
        private GetSalespersonByKeyCompletedEventHandler getSalespersonByKeyCompleted;
        private GetSalespersonListCompletedEventHandler getSalespersonListCompleted;
        private GetSalesTerritoryByKeyCompletedEventHandler getSalesTerritoryByKeyCompleted;
        private GetSalesTerritoryListCompletedEventHandler getSalesTerritoryListCompleted;
        private GetShippingMethodByKeyCompletedEventHandler getShippingMethodByKeyCompleted;
        private GetShippingMethodListCompletedEventHandler getShippingMethodListCompleted;
        private GetCompanyByKeyCompletedEventHandler getCompanyByKeyCompleted;
        private GetCompanyAddressByKeyCompletedEventHandler getCompanyAddressByKeyCompleted;
        private GetCompanyListCompletedEventHandler getCompanyListCompleted;

        
        /// <summary>
        /// Picks the initial credential mode from the configured address, so both the constructor
        /// and the Url setter depend on how IsLocalFileSystemWebService classifies that address.
        /// </summary>
        public DynamicsGP() {
            // This assigns through the hiding Url property below, so the setter's credential check
            // runs here too, before the branch that follows.
            this.Url = global::WelreRio.Dynamics.Properties.Settings.Default.Dynamics_Gp_Service;
            // For an address that IsLocalFileSystemWebService accepts, default credentials are
            // switched on automatically.
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                // This must come after the line above, because the UseDefaultCredentials setter
                // marks the flag as explicit. Resetting it records that the mode was chosen
                // automatically, which lets a later Url change undo it.
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // For any other address the current mode is treated as explicit, so later Url
                // changes never alter credentials on their own.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <summary>
        /// Because this property hides rather than overrides base.Url, code holding the object as a
        /// SoapHttpClientProtocol sets the address without this credential logic.
        /// </summary>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // Checks base.Url before it is replaced, because the test compares the old address
                // with the new one. Example: the client starts on a local address with the mode
                // chosen automatically, and is then given a non-local address. All three
                // conditions hold, so default credentials are turned off. If a caller had set
                // UseDefaultCredentials, the flag is true and the mode is kept.
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                // Assigned only after the check, since the check needs the previous value in
                // base.Url.
                base.Url = value;
            }
        }
        
        /// <summary>
        /// Hides the base property for the same reason as Url. Setting it through a base-class
        /// reference skips the flag update.
        /// </summary>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Marks the mode as caller-chosen, which stops the Url setter from ever switching
                // default credentials off again.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
    
        /// <summary>
        /// Each event below follows this pattern: add and remove combine or strip the handler on
        /// its private field, so the field is null whenever no handler is attached.
        /// </summary>
        public event GetBackOfficeRoleListCompletedEventHandler GetBackOfficeRoleListCompleted {
            add { this.getBackOfficeRoleListCompleted += value; }
            remove { this.getBackOfficeRoleListCompleted -= value; }
        }

        public event GetBackOfficeRoleByKeyCompletedEventHandler GetBackOfficeRoleByKeyCompleted {
            add { this.getBackOfficeRoleByKeyCompleted += value; }
            remove { this.getBackOfficeRoleByKeyCompleted -= value; }
        }
        
        public event CreateBusinessObjectUserAssignmentCompletedEventHandler CreateBusinessObjectUserAssignmentCompleted {
            add { this.createBusinessObjectUserAssignmentCompleted += value; }
            remove { this.createBusinessObjectUserAssignmentCompleted -= value; }
        }
        
        public event CreateBackOfficeRoleAssignmentCompletedEventHandler CreateBackOfficeRoleAssignmentCompleted {
            add { this.createBackOfficeRoleAssignmentCompleted += value; }
            remove { this.createBackOfficeRoleAssignmentCompleted -= value; }
        }
        
        public event DeleteBusinessObjectUserAssignmentCompletedEventHandler DeleteBusinessObjectUserAssignmentCompleted {
            add { this.deleteBusinessObjectUserAssignmentCompleted += value; }
            remove { this.deleteBusinessObjectUserAssignmentCompleted -= value; }
        }
        
        /// <summary>
        /// Adding the same handler twice keeps two copies in the invocation list, so it runs twice.
        /// A single remove takes out only the last copy added.
        /// </summary>
        public event GetBatchByKeyCompletedEventHandler GetBatchByKeyCompleted {
            add { this.getBatchByKeyCompleted += value; }
            remove { this.getBatchByKeyCompleted -= value; }
        }
        
        public event GetBatchListCompletedEventHandler GetBatchListCompleted {
            add { this.getBatchListCompleted += value; }
            remove { this.getBatchListCompleted -= value; }
        }
        
        public event GetBankByKeyCompletedEventHandler GetBankByKeyCompleted {
            add { this.getBankByKeyCompleted += value; }
            remove { this.getBankByKeyCompleted -= value; }
        }
        
        public event GetBankListCompletedEventHandler GetBankListCompleted {
            add { this.getBankListCompleted += value; }
            remove { this.getBankListCompleted -= value; }
        }
        
        public event GetCountryRegionCodeByKeyCompletedEventHandler GetCountryRegionCodeByKeyCompleted {
            add { this.getCountryRegionCodeByKeyCompleted += value; }
            remove { this.getCountryRegionCodeByKeyCompleted -= value; }
        }
        
        public event GetCountryRegionCodeListCompletedEventHandler GetCountryRegionCodeListCompleted {
            add { this.getCountryRegionCodeListCompleted += value; }
            remove { this.getCountryRegionCodeListCompleted -= value; }
        }
        
        public event GetGLAccountFormatListCompletedEventHandler GetGLAccountFormatListCompleted {
            add { this.getGLAccountFormatListCompleted += value; }
            remove { this.getGLAccountFormatListCompleted -= value; }
        }
        
        /// <summary>
        /// Removing a handler that was never added leaves the field unchanged and raises no error.
        /// </summary>
        public event GetPaymentCardTypeByKeyCompletedEventHandler GetPaymentCardTypeByKeyCompleted {
            add { this.getPaymentCardTypeByKeyCompleted += value; }
            remove { this.getPaymentCardTypeByKeyCompleted -= value; }
        }
        
        public event GetPaymentCardTypeListCompletedEventHandler GetPaymentCardTypeListCompleted {
            add { this.getPaymentCardTypeListCompleted += value; }
            remove { this.getPaymentCardTypeListCompleted -= value; }
        }
        
        public event GetPaymentTermsByKeyCompletedEventHandler GetPaymentTermsByKeyCompleted {
            add { this.getPaymentTermsByKeyCompleted += value; }
            remove { this.getPaymentTermsByKeyCompleted -= value; }
        }
        
        public event GetPaymentTermsListCompletedEventHandler GetPaymentTermsListCompleted {
            add { this.getPaymentTermsListCompleted += value; }
            remove { this.getPaymentTermsListCompleted -= value; }
        }
        
        public event GetSalespersonByKeyCompletedEventHandler GetSalespersonByKeyCompleted {
            add { this.getSalespersonByKeyCompleted += value; }
            remove { this.getSalespersonByKeyCompleted -= value; }
        }
        
        public event GetSalespersonListCompletedEventHandler GetSalespersonListCompleted {
            add { this.getSalespersonListCompleted += value; }
            remove { this.getSalespersonListCompleted -= value; }
        }
        
        public event GetSalesTerritoryByKeyCompletedEventHandler GetSalesTerritoryByKeyCompleted {
            add { this.getSalesTerritoryByKeyCompleted += value; }
            remove { this.getSalesTerritoryByKeyCompleted -= value; }
        }
        
        public event GetSalesTerritoryListCompletedEventHandler GetSalesTerritoryListCompleted {
            add { this.getSalesTerritoryListCompleted += value; }
            remove { this.getSalesTerritoryListCompleted -= value; }
        }
        
        public event GetShippingMethodByKeyCompletedEventHandler GetShippingMethodByKeyCompleted {
            add { this.getShippingMethodByKeyCompleted += value; }
            remove { this.getShippingMethodByKeyCompleted -= value; }
        }
        
        public event GetShippingMethodListCompletedEventHandler GetShippingMethodListCompleted {
            add { this.getShippingMethodListCompleted += value; }
            remove { this.getShippingMethodListCompleted -= value; }
        }
        
        /// <summary>
        /// Subscribers are held by the delegate field for as long as they stay attached, so
        /// long-lived clients keep their handlers' targets reachable until they are removed.
        /// </summary>
        public event GetCompanyByKeyCompletedEventHandler GetCompanyByKeyCompleted {
            add { this.getCompanyByKeyCompleted += value; }
            remove { this.getCompanyByKeyCompleted -= value; }
        }
        
        public event GetCompanyAddressByKeyCompletedEventHandler GetCompanyAddressByKeyCompleted {
            add { this.getCompanyAddressByKeyCompleted += value; }
            remove { this.getCompanyAddressByKeyCompleted -= value; }
        }
        
        /// <summary>
        /// The field behind this event follows the same rules as the others. Its subscribers are
        /// kept until removed, and it becomes null once the last one is taken off.
        /// </summary>
        public event GetCompanyListCompletedEventHandler GetCompanyListCompleted {
            add { this.getCompanyListCompleted += value; }
            remove { this.getCompanyListCompleted -= value; }
        }
    }
}
