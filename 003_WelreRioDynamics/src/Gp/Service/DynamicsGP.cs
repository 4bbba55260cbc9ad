namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private GetBackOfficeRoleListCompletedEventHandler ag;
        private GetBackOfficeRoleByKeyCompletedEventHandler ah;
        private CreateBusinessObjectUserAssignmentCompletedEventHandler ai;
        private CreateBackOfficeRoleAssignmentCompletedEventHandler aj;
        private DeleteBusinessObjectUserAssignmentCompletedEventHandler ak;
        private GetBatchByKeyCompletedEventHandler al;
        private GetBatchListCompletedEventHandler am;
        private GetBankByKeyCompletedEventHandler an;
        private GetBankListCompletedEventHandler ao;
        private GetCountryRegionCodeByKeyCompletedEventHandler ap;
        private GetCountryRegionCodeListCompletedEventHandler aq;
        private GetGLAccountFormatListCompletedEventHandler ar;
        private GetPaymentCardTypeByKeyCompletedEventHandler at;
        private GetPaymentCardTypeListCompletedEventHandler au;
        private GetPaymentTermsByKeyCompletedEventHandler av;
        private GetPaymentTermsListCompletedEventHandler aw;
        private GetSalespersonByKeyCompletedEventHandler ax;
        private GetSalespersonListCompletedEventHandler ay;
        private GetSalesTerritoryByKeyCompletedEventHandler az;
        private GetSalesTerritoryListCompletedEventHandler ba;
        private GetShippingMethodByKeyCompletedEventHandler bb;
        private GetShippingMethodListCompletedEventHandler bc;
        private GetCompanyByKeyCompletedEventHandler bd;
        private GetCompanyAddressByKeyCompletedEventHandler be;
        private GetCompanyListCompletedEventHandler bf;

        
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
    
        /// <summary>
        /// Each completion event stores its handlers in its own private delegate field. Adding the
        /// same handler twice makes it run twice. Removing a handler that was never added does
        /// nothing.
        /// </summary>
        public event GetBackOfficeRoleListCompletedEventHandler GetBackOfficeRoleListCompleted {
            add { this.ag += value; }
            remove { this.ag -= value; }
        }

        public event GetBackOfficeRoleByKeyCompletedEventHandler GetBackOfficeRoleByKeyCompleted {
            add { this.ah += value; }
            remove { this.ah -= value; }
        }
        
        public event CreateBusinessObjectUserAssignmentCompletedEventHandler CreateBusinessObjectUserAssignmentCompleted {
            add { this.ai += value; }
            remove { this.ai -= value; }
        }
        
        public event CreateBackOfficeRoleAssignmentCompletedEventHandler CreateBackOfficeRoleAssignmentCompleted {
            add { this.aj += value; }
            remove { this.aj -= value; }
        }
        
        public event DeleteBusinessObjectUserAssignmentCompletedEventHandler DeleteBusinessObjectUserAssignmentCompleted {
            add { this.ak += value; }
            remove { this.ak -= value; }
        }
        
        public event GetBatchByKeyCompletedEventHandler GetBatchByKeyCompleted {
            add { this.al += value; }
            remove { this.al -= value; }
        }
        
        public event GetBatchListCompletedEventHandler GetBatchListCompleted {
            add { this.am += value; }
            remove { this.am -= value; }
        }
        
        public event GetBankByKeyCompletedEventHandler GetBankByKeyCompleted {
            add { this.an += value; }
            remove { this.an -= value; }
        }
        
        public event GetBankListCompletedEventHandler GetBankListCompleted {
            add { this.ao += value; }
            remove { this.ao -= value; }
        }
        
        public event GetCountryRegionCodeByKeyCompletedEventHandler GetCountryRegionCodeByKeyCompleted {
            add { this.ap += value; }
            remove { this.ap -= value; }
        }
        
        public event GetCountryRegionCodeListCompletedEventHandler GetCountryRegionCodeListCompleted {
            add { this.aq += value; }
            remove { this.aq -= value; }
        }
        
        public event GetGLAccountFormatListCompletedEventHandler GetGLAccountFormatListCompleted {
            add { this.ar += value; }
            remove { this.ar -= value; }
        }
        
        public event GetPaymentCardTypeByKeyCompletedEventHandler GetPaymentCardTypeByKeyCompleted {
            add { this.at += value; }
            remove { this.at -= value; }
        }
        
        public event GetPaymentCardTypeListCompletedEventHandler GetPaymentCardTypeListCompleted {
            add { this.au += value; }
            remove { this.au -= value; }
        }
        
        public event GetPaymentTermsByKeyCompletedEventHandler GetPaymentTermsByKeyCompleted {
            add { this.av += value; }
            remove { this.av -= value; }
        }
        
        public event GetPaymentTermsListCompletedEventHandler GetPaymentTermsListCompleted {
            add { this.aw += value; }
            remove { this.aw -= value; }
        }
        
        public event GetSalespersonByKeyCompletedEventHandler GetSalespersonByKeyCompleted {
            add { this.ax += value; }
            remove { this.ax -= value; }
        }
        
        public event GetSalespersonListCompletedEventHandler GetSalespersonListCompleted {
            add { this.ay += value; }
            remove { this.ay -= value; }
        }
        
        public event GetSalesTerritoryByKeyCompletedEventHandler GetSalesTerritoryByKeyCompleted {
            add { this.az += value; }
            remove { this.az -= value; }
        }
        
        public event GetSalesTerritoryListCompletedEventHandler GetSalesTerritoryListCompleted {
            add { this.ba += value; }
            remove { this.ba -= value; }
        }
        
        public event GetShippingMethodByKeyCompletedEventHandler GetShippingMethodByKeyCompleted {
            add { this.bb += value; }
            remove { this.bb -= value; }
        }
        
        public event GetShippingMethodListCompletedEventHandler GetShippingMethodListCompleted {
            add { this.bc += value; }
            remove { this.bc -= value; }
        }
        
        public event GetCompanyByKeyCompletedEventHandler GetCompanyByKeyCompleted {
            add { this.bd += value; }
            remove { this.bd -= value; }
        }
        
        public event GetCompanyAddressByKeyCompletedEventHandler GetCompanyAddressByKeyCompleted {
            add { this.be += value; }
            remove { this.be -= value; }
        }
        
        public event GetCompanyListCompletedEventHandler GetCompanyListCompleted {
            add { this.bf += value; }
            remove { this.bf -= value; }
        }
    }
}
