namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    

    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event GetWSEnabledCompanyListCompletedEventHandler GetWSEnabledCompanyListCompleted;
        
        /// <remarks/>
        public event GetWSEnabledCompanyForUserListCompletedEventHandler GetWSEnabledCompanyForUserListCompleted;
        
        /// <remarks/>
        public event GetCompanyAddressListCompletedEventHandler GetCompanyAddressListCompleted;
        
        /// <remarks/>
        public event GetCurrencyByKeyCompletedEventHandler GetCurrencyByKeyCompleted;
        
        /// <remarks/>
        public event GetCurrencyPostingAccountByKeyCompletedEventHandler GetCurrencyPostingAccountByKeyCompleted;
        
        /// <remarks/>
        public event GetCurrencyAccessByKeyCompletedEventHandler GetCurrencyAccessByKeyCompleted;
        
        /// <remarks/>
        public event GetMulticurrencySetupByKeyCompletedEventHandler GetMulticurrencySetupByKeyCompleted;
        
        /// <remarks/>
        public event GetCurrencyListCompletedEventHandler GetCurrencyListCompleted;
        
        /// <remarks/>
        public event GetCurrencyAccessListCompletedEventHandler GetCurrencyAccessListCompleted;
        
        /// <remarks/>
        public event GetCurrencyPostingAccountListCompletedEventHandler GetCurrencyPostingAccountListCompleted;
        
        /// <remarks/>
        public event GetMulticurrencySetupListCompletedEventHandler GetMulticurrencySetupListCompleted;
        
        /// <remarks/>
        public event GetLoggedExceptionDataListCompletedEventHandler GetLoggedExceptionDataListCompleted;
        
        /// <remarks/>
        public event GetLoggedExceptionDataByKeyCompletedEventHandler GetLoggedExceptionDataByKeyCompleted;
        
        /// <remarks/>
        public event GetLoggedValidationResultByKeyCompletedEventHandler GetLoggedValidationResultByKeyCompleted;
        
        /// <remarks/>
        public event DeleteLoggedExceptionDataByKeyCompletedEventHandler DeleteLoggedExceptionDataByKeyCompleted;
        
        /// <remarks/>
        public event DeleteAllLoggedExceptionDataCompletedEventHandler DeleteAllLoggedExceptionDataCompleted;
        
        /// <remarks/>
        public event GetPolicyListCompletedEventHandler GetPolicyListCompleted;
        
        /// <remarks/>
        public event GetPolicyListByRoleKeyCompletedEventHandler GetPolicyListByRoleKeyCompleted;
        
        /// <remarks/>
        public event GetPolicyRolesCompletedEventHandler GetPolicyRolesCompleted;
        
        /// <remarks/>
        public event GetPolicyByOperationCompletedEventHandler GetPolicyByOperationCompleted;
        
        /// <remarks/>
        public event GetPolicyByKeyCompletedEventHandler GetPolicyByKeyCompleted;
        
        /// <remarks/>
        public event GetCompletePolicyByKeyCompletedEventHandler GetCompletePolicyByKeyCompleted;
        
        /// <remarks/>
        public event CreatePolicyCompletedEventHandler CreatePolicyCompleted;
        
        /// <remarks/>
        public event UpdatePolicyCompletedEventHandler UpdatePolicyCompleted;
        
        /// <remarks/>
        public event DeletePolicyCompletedEventHandler DeletePolicyCompleted;
    }
}
