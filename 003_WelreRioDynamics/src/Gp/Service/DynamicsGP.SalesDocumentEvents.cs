namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private DeletePurchaseOrderCompletedEventHandler kn;
        private VoidPurchaseOrderCompletedEventHandler ko;
        private GetPurchaseOrderByKeyCompletedEventHandler kp;
        private GetChangedSalespersonKeyListCompletedEventHandler kq;
        private GetChangedCustomerAddressKeyListCompletedEventHandler kr;
        private GetChangedCustomerKeyListCompletedEventHandler ks;
        private DeleteSalesQuoteCompletedEventHandler kt;
        private VoidSalesOrderCompletedEventHandler ku;
        private VoidSalesInvoiceCompletedEventHandler kv;
        private VoidSalesReturnCompletedEventHandler kw;
        private VoidSalesBackorderCompletedEventHandler kx;
        private VoidSalesQuoteCompletedEventHandler ky;
        private GetSalesOrderByKeyCompletedEventHandler kz;
        private GetSalesInvoiceByKeyCompletedEventHandler la;
        private GetSalesReturnByKeyCompletedEventHandler lb;
        private GetSalesBackorderByKeyCompletedEventHandler lc;
        private GetSalesFulfillmentOrderByKeyCompletedEventHandler ld;
        private GetSalesQuoteByKeyCompletedEventHandler le;
        private GetSalesProcessHoldSetupByKeyCompletedEventHandler lf;
        private GetSalespersonCommissionsByKeyCompletedEventHandler lg;
        private GetSalesDocumentListCompletedEventHandler lh;
        private GetSalesOrderListCompletedEventHandler li;
        private GetSalesInvoiceListCompletedEventHandler lj;
        private GetSalesReturnListCompletedEventHandler lk;
        private GetSalesBackorderListCompletedEventHandler ll;
        private GetSalesFulfillmentOrderListCompletedEventHandler lm;

        
        /// <remarks/>
        public event DeletePurchaseOrderCompletedEventHandler DeletePurchaseOrderCompleted {
            // This custom accessor stores subscribers in its own delegate field, so other events
            // never share this invocation list. Pointing two events at one field would make a
            // handler fire for both operations.
            add { kn += value; }
            // Removing a handler that was never added leaves the list unchanged and throws
            // nothing. If the same handler was added twice, this removes only the last copy, and
            // the handler still runs once.
            remove { kn -= value; }
        }
        
        /// <remarks/>
        public event VoidPurchaseOrderCompletedEventHandler VoidPurchaseOrderCompleted {
            // Adding the same handler twice makes it run twice when the void call completes.
            add { ko += value; }
            remove { ko -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseOrderByKeyCompletedEventHandler GetPurchaseOrderByKeyCompleted {
            // Each accessor pair must name the same field in add and remove. Otherwise
            // unsubscribing would not detach the handler.
            add { kp += value; }
            remove { kp -= value; }
        }
        
        /// <remarks/>
        public event GetChangedSalespersonKeyListCompletedEventHandler GetChangedSalespersonKeyListCompleted {
            // The combined delegate is rebuilt on every add, so handlers run in the order they
            // subscribed.
            add { kq += value; }
            remove { kq -= value; }
        }
        
        /// <remarks/>
        public event GetChangedCustomerAddressKeyListCompletedEventHandler GetChangedCustomerAddressKeyListCompleted {
            add { kr += value; }
            remove { kr -= value; }
        }
        
        /// <remarks/>
        public event GetChangedCustomerKeyListCompletedEventHandler GetChangedCustomerKeyListCompleted {
            add { ks += value; }
            remove { ks -= value; }
        }
        
        /// <remarks/>
        public event DeleteSalesQuoteCompletedEventHandler DeleteSalesQuoteCompleted {
            add { kt += value; }
            // When the last handler is removed, the field goes back to null. Any code that raises
            // the event has to allow for there being no subscribers.
            remove { kt -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesOrderCompletedEventHandler VoidSalesOrderCompleted {
            add { ku += value; }
            remove { ku -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesInvoiceCompletedEventHandler VoidSalesInvoiceCompleted {
            add { kv += value; }
            remove { kv -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesReturnCompletedEventHandler VoidSalesReturnCompleted {
            add { kw += value; }
            remove { kw -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesBackorderCompletedEventHandler VoidSalesBackorderCompleted {
            add { kx += value; }
            remove { kx -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesQuoteCompletedEventHandler VoidSalesQuoteCompleted {
            add { ky += value; }
            remove { ky -= value; }
        }
        
        /// <remarks/>
        public event GetSalesOrderByKeyCompletedEventHandler GetSalesOrderByKeyCompleted {
            add { kz += value; }
            remove { kz -= value; }
        }
        
        /// <remarks/>
        public event GetSalesInvoiceByKeyCompletedEventHandler GetSalesInvoiceByKeyCompleted {
            add { la += value; }
            remove { la -= value; }
        }
        
        /// <remarks/>
        public event GetSalesReturnByKeyCompletedEventHandler GetSalesReturnByKeyCompleted {
            add { lb += value; }
            remove { lb -= value; }
        }
        
        /// <remarks/>
        public event GetSalesBackorderByKeyCompletedEventHandler GetSalesBackorderByKeyCompleted {
            add { lc += value; }
            remove { lc -= value; }
        }
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderByKeyCompletedEventHandler GetSalesFulfillmentOrderByKeyCompleted {
            add { ld += value; }
            remove { ld -= value; }
        }
        
        /// <remarks/>
        public event GetSalesQuoteByKeyCompletedEventHandler GetSalesQuoteByKeyCompleted {
            add { le += value; }
            remove { le -= value; }
        }
        
        /// <remarks/>
        public event GetSalesProcessHoldSetupByKeyCompletedEventHandler GetSalesProcessHoldSetupByKeyCompleted {
            add { lf += value; }
            remove { lf -= value; }
        }
        
        /// <remarks/>
        public event GetSalespersonCommissionsByKeyCompletedEventHandler GetSalespersonCommissionsByKeyCompleted {
            add { lg += value; }
            remove { lg -= value; }
        }
        
        /// <remarks/>
        public event GetSalesDocumentListCompletedEventHandler GetSalesDocumentListCompleted {
            // The sales document list completion keeps its own field, separate from the per-type
            // list events below. A handler on one does not see completions of the others.
            add { lh += value; }
            remove { lh -= value; }
        }
        
        /// <remarks/>
        public event GetSalesOrderListCompletedEventHandler GetSalesOrderListCompleted {
            add { li += value; }
            remove { li -= value; }
        }
        
        /// <remarks/>
        public event GetSalesInvoiceListCompletedEventHandler GetSalesInvoiceListCompleted {
            add { lj += value; }
            remove { lj -= value; }
        }
        
        /// <remarks/>
        public event GetSalesReturnListCompletedEventHandler GetSalesReturnListCompleted {
            add { lk += value; }
            remove { lk -= value; }
        }
        
        /// <remarks/>
        public event GetSalesBackorderListCompletedEventHandler GetSalesBackorderListCompleted {
            add { ll += value; }
            remove { ll -= value; }
        }
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderListCompletedEventHandler GetSalesFulfillmentOrderListCompleted {
            add { lm += value; }
            // New events added here need a fresh backing field. Reusing one already named above
            // would mix two completion lists.
            remove { lm -= value; }
        }
    }
}
