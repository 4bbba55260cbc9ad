#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event GetManufacturingOrderListCompletedEventHandler GetManufacturingOrderListCompleted;
        
        /// <remarks/>
        public event GetVendorManufacturingOrderByKeyCompletedEventHandler GetVendorManufacturingOrderByKeyCompleted;
        
        /// <remarks/>
        public event GetVendorManufacturingOrderListCompletedEventHandler GetVendorManufacturingOrderListCompleted;
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogListCompletedEventHandler GetProjectMiscellaneousLogListCompleted;
        
        /// <remarks/>
        public event GetProjectBudgetListCompletedEventHandler GetProjectBudgetListCompleted;
        
        /// <remarks/>
        public event GetProjectChangeOrderListCompletedEventHandler GetProjectChangeOrderListCompleted;
        
        /// <remarks/>
        public event GetProjectContractListCompletedEventHandler GetProjectContractListCompleted;
        
        /// <remarks/>
        public event GetProjectListCompletedEventHandler GetProjectListCompleted;
        
        /// <remarks/>
        public event GetProjectTimesheetListCompletedEventHandler GetProjectTimesheetListCompleted;
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseListCompletedEventHandler GetProjectEmployeeExpenseListCompleted;
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogByKeyCompletedEventHandler GetProjectMiscellaneousLogByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectBudgetByKeyCompletedEventHandler GetProjectBudgetByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectChangeOrderByKeyCompletedEventHandler GetProjectChangeOrderByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectContractByKeyCompletedEventHandler GetProjectContractByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectByKeyCompletedEventHandler GetProjectByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectTimesheetByKeyCompletedEventHandler GetProjectTimesheetByKeyCompleted;
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseByKeyCompletedEventHandler GetProjectEmployeeExpenseByKeyCompleted;
        
        /// <remarks/>
        public event GetPurchaseReceiptByKeyCompletedEventHandler GetPurchaseReceiptByKeyCompleted;
        
        /// <remarks/>
        public event GetPurchaseInvoiceByKeyCompletedEventHandler GetPurchaseInvoiceByKeyCompleted;
        
        /// <remarks/>
        public event GetPurchaseOrderListCompletedEventHandler GetPurchaseOrderListCompleted;
        
        /// <remarks/>
        public event GetPurchaseReceiptListCompletedEventHandler GetPurchaseReceiptListCompleted;
        
        /// <remarks/>
        public event GetPurchaseInvoiceListCompletedEventHandler GetPurchaseInvoiceListCompleted;
        
        /// <remarks/>
        public event CreateVendorCompletedEventHandler CreateVendorCompleted;
        
        /// <remarks/>
        public event CreateVendorAddressCompletedEventHandler CreateVendorAddressCompleted;
        
        /// <remarks/>
        public event UpdateVendorCompletedEventHandler UpdateVendorCompleted;
        
        /// <remarks/>
        public event UpdateVendorAddressCompletedEventHandler UpdateVendorAddressCompleted;
    }
}

#pragma warning restore 1591
