#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private GetManufacturingOrderListCompletedEventHandler im;
        private GetVendorManufacturingOrderByKeyCompletedEventHandler io;
        private GetVendorManufacturingOrderListCompletedEventHandler ip;
        private GetProjectMiscellaneousLogListCompletedEventHandler iq;
        private GetProjectBudgetListCompletedEventHandler ir;
        private GetProjectChangeOrderListCompletedEventHandler it;
        private GetProjectContractListCompletedEventHandler iu;
        private GetProjectListCompletedEventHandler iv;
        private GetProjectTimesheetListCompletedEventHandler iw;
        private GetProjectEmployeeExpenseListCompletedEventHandler ix;
        private GetProjectMiscellaneousLogByKeyCompletedEventHandler iy;
        private GetProjectBudgetByKeyCompletedEventHandler iz;
        private GetProjectChangeOrderByKeyCompletedEventHandler ja;
        private GetProjectContractByKeyCompletedEventHandler jb;
        private GetProjectByKeyCompletedEventHandler jc;
        private GetProjectTimesheetByKeyCompletedEventHandler jd;
        private GetProjectEmployeeExpenseByKeyCompletedEventHandler je;
        private GetPurchaseReceiptByKeyCompletedEventHandler jf;
        private GetPurchaseInvoiceByKeyCompletedEventHandler jg;
        private GetPurchaseOrderListCompletedEventHandler jh;
        private GetPurchaseReceiptListCompletedEventHandler ji;
        private GetPurchaseInvoiceListCompletedEventHandler jj;
        private CreateVendorCompletedEventHandler jk;
        private CreateVendorAddressCompletedEventHandler jl;
        private UpdateVendorCompletedEventHandler jm;
        private UpdateVendorAddressCompletedEventHandler jn;

        
        /// <remarks/>
        public event GetManufacturingOrderListCompletedEventHandler GetManufacturingOrderListCompleted {
            // Subscribing the same handler twice makes it run twice when the request completes,
            // and one removal takes away only one of those subscriptions.
            add { this.im += value; }
            // Removing a handler that was never added leaves the field unchanged and throws
            // nothing. When the last handler is removed the field becomes null again.
            remove { this.im -= value; }
        }
        
        /// <remarks/>
        public event GetVendorManufacturingOrderByKeyCompletedEventHandler GetVendorManufacturingOrderByKeyCompleted {
            // Delegate combination builds a new invocation list instead of altering the old one.
            // Code that has already read the field keeps the list it read.
            add { this.io += value; }
            remove { this.io -= value; }
        }
        
        /// <remarks/>
        public event GetVendorManufacturingOrderListCompletedEventHandler GetVendorManufacturingOrderListCompleted {
            // Handlers run in the order they were added. If one throws, the handlers after it in
            // the list do not run.
            add { this.ip += value; }
            remove { this.ip -= value; }
        }
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogListCompletedEventHandler GetProjectMiscellaneousLogListCompleted {
            // Each event has its own field, so a handler added here is never called for a
            // different request type, even one whose delegate signature matches.
            add { this.iq += value; }
            remove { this.iq -= value; }
        }
        
        /// <remarks/>
        public event GetProjectBudgetListCompletedEventHandler GetProjectBudgetListCompleted {
            add { this.ir += value; }
            remove { this.ir -= value; }
        }
        
        /// <remarks/>
        public event GetProjectChangeOrderListCompletedEventHandler GetProjectChangeOrderListCompleted {
            add { this.it += value; }
            remove { this.it -= value; }
        }
        
        /// <remarks/>
        public event GetProjectContractListCompletedEventHandler GetProjectContractListCompleted {
            add { this.iu += value; }
            remove { this.iu -= value; }
        }
        
        /// <remarks/>
        public event GetProjectListCompletedEventHandler GetProjectListCompleted {
            // This accessor and GetProjectByKeyCompleted store handlers in different fields. A
            // caller who wants both the list and the single-record results must subscribe to each.
            add { this.iv += value; }
            remove { this.iv -= value; }
        }
        
        /// <remarks/>
        public event GetProjectTimesheetListCompletedEventHandler GetProjectTimesheetListCompleted {
            add { this.iw += value; }
            remove { this.iw -= value; }
        }
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseListCompletedEventHandler GetProjectEmployeeExpenseListCompleted {
            add { this.ix += value; }
            remove { this.ix -= value; }
        }
        
        /// <remarks/>
        public event GetProjectMiscellaneousLogByKeyCompletedEventHandler GetProjectMiscellaneousLogByKeyCompleted {
            add { this.iy += value; }
            remove { this.iy -= value; }
        }
        
        /// <remarks/>
        public event GetProjectBudgetByKeyCompletedEventHandler GetProjectBudgetByKeyCompleted {
            add { this.iz += value; }
            remove { this.iz -= value; }
        }
        
        /// <remarks/>
        public event GetProjectChangeOrderByKeyCompletedEventHandler GetProjectChangeOrderByKeyCompleted {
            add { this.ja += value; }
            remove { this.ja -= value; }
        }
        
        /// <remarks/>
        public event GetProjectContractByKeyCompletedEventHandler GetProjectContractByKeyCompleted {
            add { this.jb += value; }
            remove { this.jb -= value; }
        }
        
        /// <remarks/>
        public event GetProjectByKeyCompletedEventHandler GetProjectByKeyCompleted {
            add { this.jc += value; }
            remove { this.jc -= value; }
        }
        
        /// <remarks/>
        public event GetProjectTimesheetByKeyCompletedEventHandler GetProjectTimesheetByKeyCompleted {
            add { this.jd += value; }
            remove { this.jd -= value; }
        }
        
        /// <remarks/>
        public event GetProjectEmployeeExpenseByKeyCompletedEventHandler GetProjectEmployeeExpenseByKeyCompleted {
            add { this.je += value; }
            remove { this.je -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseReceiptByKeyCompletedEventHandler GetPurchaseReceiptByKeyCompleted {
            // Receipt and invoice lookups by key are separate events, so each field holds only
            // handlers for its own operation.
            add { this.jf += value; }
            remove { this.jf -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseInvoiceByKeyCompletedEventHandler GetPurchaseInvoiceByKeyCompleted {
            add { this.jg += value; }
            remove { this.jg -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseOrderListCompletedEventHandler GetPurchaseOrderListCompleted {
            add { this.jh += value; }
            remove { this.jh -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseReceiptListCompletedEventHandler GetPurchaseReceiptListCompleted {
            add { this.ji += value; }
            remove { this.ji -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseInvoiceListCompletedEventHandler GetPurchaseInvoiceListCompleted {
            add { this.jj += value; }
            remove { this.jj -= value; }
        }
        
        /// <remarks/>
        public event CreateVendorCompletedEventHandler CreateVendorCompleted {
            // CreateVendorCompleted and UpdateVendorCompleted keep separate handler fields. A
            // handler meant for both create and update must be added to each event.
            add { this.jk += value; }
            remove { this.jk -= value; }
        }
        
        /// <remarks/>
        public event CreateVendorAddressCompletedEventHandler CreateVendorAddressCompleted {
            // Address events are kept apart from the vendor events above, so finishing a vendor
            // request does not raise the address handlers.
            add { this.jl += value; }
            remove { this.jl -= value; }
        }
        
        /// <remarks/>
        public event UpdateVendorCompletedEventHandler UpdateVendorCompleted {
            add { this.jm += value; }
            remove { this.jm -= value; }
        }
        
        /// <remarks/>
        public event UpdateVendorAddressCompletedEventHandler UpdateVendorAddressCompleted {
            add { this.jn += value; }
            remove { this.jn -= value; }
        }
    }
}

#pragma warning restore 1591
