namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : SoapHttpClientProtocol {
        
        /// <remarks/>
        public event DeletePurchaseOrderCompletedEventHandler DeletePurchaseOrderCompleted;
        
        /// <remarks/>
        public event VoidPurchaseOrderCompletedEventHandler VoidPurchaseOrderCompleted;
        
        /// <remarks/>
        public event GetPurchaseOrderByKeyCompletedEventHandler GetPurchaseOrderByKeyCompleted;
        
        /// <remarks/>
        public event GetChangedSalespersonKeyListCompletedEventHandler GetChangedSalespersonKeyListCompleted;
        
        /// <remarks/>
        public event GetChangedCustomerAddressKeyListCompletedEventHandler GetChangedCustomerAddressKeyListCompleted;
        
        /// <remarks/>
        public event GetChangedCustomerKeyListCompletedEventHandler GetChangedCustomerKeyListCompleted;
        
        /// <remarks/>
        public event DeleteSalesQuoteCompletedEventHandler DeleteSalesQuoteCompleted;
        
        /// <remarks/>
        public event VoidSalesOrderCompletedEventHandler VoidSalesOrderCompleted;
        
        /// <remarks/>
        public event VoidSalesInvoiceCompletedEventHandler VoidSalesInvoiceCompleted;
        
        /// <remarks/>
        public event VoidSalesReturnCompletedEventHandler VoidSalesReturnCompleted;
        
        /// <remarks/>
        public event VoidSalesBackorderCompletedEventHandler VoidSalesBackorderCompleted;
        
        /// <remarks/>
        public event VoidSalesQuoteCompletedEventHandler VoidSalesQuoteCompleted;
        
        /// <remarks/>
        public event GetSalesOrderByKeyCompletedEventHandler GetSalesOrderByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesInvoiceByKeyCompletedEventHandler GetSalesInvoiceByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesReturnByKeyCompletedEventHandler GetSalesReturnByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesBackorderByKeyCompletedEventHandler GetSalesBackorderByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderByKeyCompletedEventHandler GetSalesFulfillmentOrderByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesQuoteByKeyCompletedEventHandler GetSalesQuoteByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesProcessHoldSetupByKeyCompletedEventHandler GetSalesProcessHoldSetupByKeyCompleted;
        
        /// <remarks/>
        public event GetSalespersonCommissionsByKeyCompletedEventHandler GetSalespersonCommissionsByKeyCompleted;
        
        /// <remarks/>
        public event GetSalesDocumentListCompletedEventHandler GetSalesDocumentListCompleted;
        
        /// <remarks/>
        public event GetSalesOrderListCompletedEventHandler GetSalesOrderListCompleted;
        
        /// <remarks/>
        public event GetSalesInvoiceListCompletedEventHandler GetSalesInvoiceListCompleted;
        
        /// <remarks/>
        public event GetSalesReturnListCompletedEventHandler GetSalesReturnListCompleted;
        
        /// <remarks/>
        public event GetSalesBackorderListCompletedEventHandler GetSalesBackorderListCompleted;
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderListCompletedEventHandler GetSalesFulfillmentOrderListCompleted;
    }
}
