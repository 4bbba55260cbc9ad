#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private GetManufacturingOrderListCompletedEventHandler getManufacturingOrderListCompleted;
        /// <summary>
        /// Each field is null while its event has no subscribers, so code that invokes one must
        /// check for null first. The field has the same delegate type as its event, which is what
        /// lets the accessors combine handlers into it directly.
        /// </summary>
        private GetVendorManufacturingOrderByKeyCompletedEventHandler getVendorManufacturingOrderByKeyCompleted;
        private GetVendorManufacturingOrderListCompletedEventHandler getVendorManufacturingOrderListCompleted;
        private GetProjectMiscellaneousLogListCompletedEventHandler getProjectMiscellaneousLogListCompleted;
        private GetProjectBudgetListCompletedEventHandler getProjectBudgetListCompleted;
        private GetProjectChangeOrderListCompletedEventHandler getProjectChangeOrderListCompleted;
        private GetProjectContractListCompletedEventHandler getProjectContractListCompleted;
        private GetProjectListCompletedEventHandler getProjectListCompleted;
        private GetProjectTimesheetListCompletedEventHandler getProjectTimesheetListCompleted;
        private GetProjectEmployeeExpenseListCompletedEventHandler getProjectEmployeeExpenseListCompleted;
        /// <summary>
        /// The ByKey fields mirror the List fields above, one for each project record kind, but
        /// each is a separate delegate. A handler added to a list event is therefore not called for
        /// the matching by-key event.
        /// </summary>
        private GetProjectMiscellaneousLogByKeyCompletedEventHandler getProjectMiscellaneousLogByKeyCompleted;
        private GetProjectBudgetByKeyCompletedEventHandler getProjectBudgetByKeyCompleted;
        private GetProjectChangeOrderByKeyCompletedEventHandler getProjectChangeOrderByKeyCompleted;
        private GetProjectContractByKeyCompletedEventHandler getProjectContractByKeyCompleted;
        private GetProjectByKeyCompletedEventHandler getProjectByKeyCompleted;
        private GetProjectTimesheetByKeyCompletedEventHandler getProjectTimesheetByKeyCompleted;
        private GetProjectEmployeeExpenseByKeyCompletedEventHandler getProjectEmployeeExpenseByKeyCompleted;
        private GetPurchaseReceiptByKeyCompletedEventHandler getPurchaseReceiptByKeyCompleted;
        private GetPurchaseInvoiceByKeyCompletedEventHandler getPurchaseInvoiceByKeyCompleted;
        private GetPurchaseOrderListCompletedEventHandler getPurchaseOrderListCompleted;
        private GetPurchaseReceiptListCompletedEventHandler getPurchaseReceiptListCompleted;
        private GetPurchaseInvoiceListCompletedEventHandler getPurchaseInvoiceListCompleted;
        /// <summary>
        /// The create and update vendor fields work the same way as the query fields, and a handler
        /// stored here only hears about its own operation.
        /// </summary>
        private CreateVendorCompletedEventHandler createVendorCompleted;
        private CreateVendorAddressCompletedEventHandler createVendorAddressCompleted;
        private UpdateVendorCompletedEventHandler updateVendorCompleted;
        private UpdateVendorAddressCompletedEventHandler updateVendorAddressCompleted;

        
        /// <remarks/>
        public event GetManufacturingOrderListCompletedEventHandler GetManufacturingOrderListCompleted {
            // Adding with += combines value onto the end of the current invocation list, so
            // handlers run in the order they were added. Adding the same handler twice makes it
            // run twice, and adding null leaves the list as it was.
            add { this.getManufacturingOrderListCompleted += value; }
            // Removing with -= takes out only the last matching occurrence: with handlers A, B, A
            // subscribed, removing A leaves A, B. Removing a handler that was never added changes
            // nothing, and removing the only handler sets the field back to null.
            remove { this.getManufacturingOrderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetVendorManufacturingOrderByKeyCompletedEventHandler GetVendorManufacturingOrderByKeyCompleted {
            // Like every accessor pair here, this one writes only its own field, so subscribing to
            // one completion event never affects another.
            add { this.getVendorManufacturingOrderByKeyCompleted += value; }
            remove { this.getVendorManufacturingOrderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetVendorManufacturingOrderListCompletedEventHandler GetVendorManufacturingOrderListCompleted {
            add { this.getVendorManufacturingOrderListCompleted += value; }
            remove { this.getVendorManufacturingOrderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogListCompletedEventHandler GetProjectMiscellaneousLogListCompleted {
            add { this.getProjectMiscellaneousLogListCompleted += value; }
            remove { this.getProjectMiscellaneousLogListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectBudgetListCompletedEventHandler GetProjectBudgetListCompleted {
            add { this.getProjectBudgetListCompleted += value; }
            remove { this.getProjectBudgetListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectChangeOrderListCompletedEventHandler GetProjectChangeOrderListCompleted {
            add { this.getProjectChangeOrderListCompleted += value; }
            remove { this.getProjectChangeOrderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectContractListCompletedEventHandler GetProjectContractListCompleted {
            add { this.getProjectContractListCompleted += value; }
            remove { this.getProjectContractListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectListCompletedEventHandler GetProjectListCompleted {
            add { this.getProjectListCompleted += value; }
            remove { this.getProjectListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectTimesheetListCompletedEventHandler GetProjectTimesheetListCompleted {
            add { this.getProjectTimesheetListCompleted += value; }
            remove { this.getProjectTimesheetListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseListCompletedEventHandler GetProjectEmployeeExpenseListCompleted {
            add { this.getProjectEmployeeExpenseListCompleted += value; }
            remove { this.getProjectEmployeeExpenseListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogByKeyCompletedEventHandler GetProjectMiscellaneousLogByKeyCompleted {
            // The delegate in this field holds a reference to each handler's target object. That
            // object stays reachable as long as this client does, until its handler is removed
            // with -=.
            add { this.getProjectMiscellaneousLogByKeyCompleted += value; }
            remove { this.getProjectMiscellaneousLogByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectBudgetByKeyCompletedEventHandler GetProjectBudgetByKeyCompleted {
            add { this.getProjectBudgetByKeyCompleted += value; }
            remove { this.getProjectBudgetByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectChangeOrderByKeyCompletedEventHandler GetProjectChangeOrderByKeyCompleted {
            add { this.getProjectChangeOrderByKeyCompleted += value; }
            remove { this.getProjectChangeOrderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectContractByKeyCompletedEventHandler GetProjectContractByKeyCompleted {
            add { this.getProjectContractByKeyCompleted += value; }
            remove { this.getProjectContractByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectByKeyCompletedEventHandler GetProjectByKeyCompleted {
            // Each add or remove replaces the field with a new combined delegate. Code that copies
            // the field before invoking it keeps the list it copied, even if handlers change
            // afterward.
            add { this.getProjectByKeyCompleted += value; }
            remove { this.getProjectByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectTimesheetByKeyCompletedEventHandler GetProjectTimesheetByKeyCompleted {
            add { this.getProjectTimesheetByKeyCompleted += value; }
            remove { this.getProjectTimesheetByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseByKeyCompletedEventHandler GetProjectEmployeeExpenseByKeyCompleted {
            add { this.getProjectEmployeeExpenseByKeyCompleted += value; }
            remove { this.getProjectEmployeeExpenseByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseReceiptByKeyCompletedEventHandler GetPurchaseReceiptByKeyCompleted {
            // The purchase receipt and invoice by-key events follow the same add and remove rules.
            // The receipt and invoice list events further down have fields of their own.
            add { this.getPurchaseReceiptByKeyCompleted += value; }
            remove { this.getPurchaseReceiptByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseInvoiceByKeyCompletedEventHandler GetPurchaseInvoiceByKeyCompleted {
            add { this.getPurchaseInvoiceByKeyCompleted += value; }
            remove { this.getPurchaseInvoiceByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseOrderListCompletedEventHandler GetPurchaseOrderListCompleted {
            add { this.getPurchaseOrderListCompleted += value; }
            remove { this.getPurchaseOrderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseReceiptListCompletedEventHandler GetPurchaseReceiptListCompleted {
            add { this.getPurchaseReceiptListCompleted += value; }
            remove { this.getPurchaseReceiptListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseInvoiceListCompletedEventHandler GetPurchaseInvoiceListCompleted {
            add { this.getPurchaseInvoiceListCompleted += value; }
            remove { this.getPurchaseInvoiceListCompleted -= value; }
        }
        
        /// <remarks/>
        public event CreateVendorCompletedEventHandler CreateVendorCompleted {
            // A caller that subscribes here before every call without removing gathers duplicate
            // handlers, and each copy runs once per notification. For example, three subscriptions
            // of h mean h runs three times.
            add { this.createVendorCompleted += value; }
            remove { this.createVendorCompleted -= value; }
        }
        
        /// <remarks/>
        public event CreateVendorAddressCompletedEventHandler CreateVendorAddressCompleted {
            add { this.createVendorAddressCompleted += value; }
            remove { this.createVendorAddressCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateVendorCompletedEventHandler UpdateVendorCompleted {
            add { this.updateVendorCompleted += value; }
            remove { this.updateVendorCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateVendorAddressCompletedEventHandler UpdateVendorAddressCompleted {
            add { this.updateVendorAddressCompleted += value; }
            // Removal, like that of the other events, relies on delegate equality. It matches when
            // given the same delegate instance, or a delegate for the same method and target as
            // the one that was added.
            remove { this.updateVendorAddressCompleted -= value; }
        }
    }
}

#pragma warning restore 1591
