/*
 * Keeps the subscriber lists for the twenty-six completion events of the DynamicsGP SOAP client
 * proxy, which cover purchase orders, changed customer and salesperson key lists, and sales
 * documents. Each public event is paired with one private delegate field. Its explicit add and
 * remove accessors combine the caller's handler into that field or take it out. Nothing here
 * invokes a delegate: the fields only hold each event's current invocation list as per-instance
 * state, and the add and remove paths never read one event's field from another.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private DeletePurchaseOrderCompletedEventHandler deletePurchaseOrderCompleted;
        /// <summary>
        /// Like every field in this list, this one is null until the first handler is added and
        /// goes back to null when the last one is removed, so any code that invokes it has to check
        /// for null first.
        /// </summary>
        private VoidPurchaseOrderCompletedEventHandler voidPurchaseOrderCompleted;
        private GetPurchaseOrderByKeyCompletedEventHandler getPurchaseOrderByKeyCompleted;
        private GetChangedSalespersonKeyListCompletedEventHandler getChangedSalespersonKeyListCompleted;
        private GetChangedCustomerAddressKeyListCompletedEventHandler getChangedCustomerAddressKeyListCompleted;
        private GetChangedCustomerKeyListCompletedEventHandler getChangedCustomerKeyListCompleted;
        private DeleteSalesQuoteCompletedEventHandler deleteSalesQuoteCompleted;
        private VoidSalesOrderCompletedEventHandler voidSalesOrderCompleted;
        private VoidSalesInvoiceCompletedEventHandler voidSalesInvoiceCompleted;
        private VoidSalesReturnCompletedEventHandler voidSalesReturnCompleted;
        private VoidSalesBackorderCompletedEventHandler voidSalesBackorderCompleted;
        private VoidSalesQuoteCompletedEventHandler voidSalesQuoteCompleted;
        private GetSalesOrderByKeyCompletedEventHandler getSalesOrderByKeyCompleted;
        private GetSalesInvoiceByKeyCompletedEventHandler getSalesInvoiceByKeyCompleted;
        private GetSalesReturnByKeyCompletedEventHandler getSalesReturnByKeyCompleted;
        private GetSalesBackorderByKeyCompletedEventHandler getSalesBackorderByKeyCompleted;
        private GetSalesFulfillmentOrderByKeyCompletedEventHandler getSalesFulfillmentOrderByKeyCompleted;
        private GetSalesQuoteByKeyCompletedEventHandler getSalesQuoteByKeyCompleted;
        private GetSalesProcessHoldSetupByKeyCompletedEventHandler getSalesProcessHoldSetupByKeyCompleted;
        private GetSalespersonCommissionsByKeyCompletedEventHandler getSalespersonCommissionsByKeyCompleted;
        private GetSalesDocumentListCompletedEventHandler getSalesDocumentListCompleted;
        private GetSalesOrderListCompletedEventHandler getSalesOrderListCompleted;
        private GetSalesInvoiceListCompletedEventHandler getSalesInvoiceListCompleted;
        private GetSalesReturnListCompletedEventHandler getSalesReturnListCompleted;
        private GetSalesBackorderListCompletedEventHandler getSalesBackorderListCompleted;
        private GetSalesFulfillmentOrderListCompletedEventHandler getSalesFulfillmentOrderListCompleted;

        
        /// <remarks/>
        public event DeletePurchaseOrderCompletedEventHandler DeletePurchaseOrderCompleted {
            // With the field still null, += simply stores the new handler. Adding the same handler
            // a second time lists it twice, so one raise would run it twice.
            add { deletePurchaseOrderCompleted += value; }
            // The -= operator removes only the last matching entry. For example, after adding h
            // twice and removing it once, h is still listed once. Removing a handler that was
            // never added leaves the list unchanged.
            remove { deletePurchaseOrderCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidPurchaseOrderCompletedEventHandler VoidPurchaseOrderCompleted {
            add { voidPurchaseOrderCompleted += value; }
            // Delegates are immutable, so += and -= build a new invocation list and assign it to
            // the field. A copy of the field taken earlier keeps its old list.
            remove { voidPurchaseOrderCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetPurchaseOrderByKeyCompletedEventHandler GetPurchaseOrderByKeyCompleted {
            add { getPurchaseOrderByKeyCompleted += value; }
            // The handler's delegate type has to match this event's own type, so the compiler
            // rejects a handler written for a different completion event here.
            remove { getPurchaseOrderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetChangedSalespersonKeyListCompletedEventHandler GetChangedSalespersonKeyListCompleted {
            // Subscribing does not cost a call to the service. It only changes the stored list,
            // and it is the same for the two changed-key-list events that follow.
            add { getChangedSalespersonKeyListCompleted += value; }
            remove { getChangedSalespersonKeyListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetChangedCustomerAddressKeyListCompletedEventHandler GetChangedCustomerAddressKeyListCompleted {
            add { getChangedCustomerAddressKeyListCompleted += value; }
            remove { getChangedCustomerAddressKeyListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetChangedCustomerKeyListCompletedEventHandler GetChangedCustomerKeyListCompleted {
            add { getChangedCustomerKeyListCompleted += value; }
            // Each event has its own field, so a handler added to the changed-customer list is not
            // seen by the customer-address or salesperson lists above.
            remove { getChangedCustomerKeyListCompleted -= value; }
        }
        
        /// <remarks/>
        public event DeleteSalesQuoteCompletedEventHandler DeleteSalesQuoteCompleted {
            add { deleteSalesQuoteCompleted += value; }
            // Removal needs the same target and method as the handler that was added. A new lambda
            // with an identical body counts as a different delegate, so it would not be removed.
            remove { deleteSalesQuoteCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesOrderCompletedEventHandler VoidSalesOrderCompleted {
            add { voidSalesOrderCompleted += value; }
            remove { voidSalesOrderCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesInvoiceCompletedEventHandler VoidSalesInvoiceCompleted {
            add { voidSalesInvoiceCompleted += value; }
            // The void events for sales orders, invoices, returns, backorders and quotes each keep
            // a separate list. Subscribing to one covers none of the others.
            remove { voidSalesInvoiceCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesReturnCompletedEventHandler VoidSalesReturnCompleted {
            add { voidSalesReturnCompleted += value; }
            remove { voidSalesReturnCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesBackorderCompletedEventHandler VoidSalesBackorderCompleted {
            add { voidSalesBackorderCompleted += value; }
            remove { voidSalesBackorderCompleted -= value; }
        }
        
        /// <remarks/>
        public event VoidSalesQuoteCompletedEventHandler VoidSalesQuoteCompleted {
            add { voidSalesQuoteCompleted += value; }
            remove { voidSalesQuoteCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesOrderByKeyCompletedEventHandler GetSalesOrderByKeyCompleted {
            add { getSalesOrderByKeyCompleted += value; }
            // The by-key events from here to the salesperson commissions event use the same
            // combine-and-remove pattern. They differ only in their delegate type and backing
            // field.
            remove { getSalesOrderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesInvoiceByKeyCompletedEventHandler GetSalesInvoiceByKeyCompleted {
            add { getSalesInvoiceByKeyCompleted += value; }
            remove { getSalesInvoiceByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesReturnByKeyCompletedEventHandler GetSalesReturnByKeyCompleted {
            add { getSalesReturnByKeyCompleted += value; }
            remove { getSalesReturnByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesBackorderByKeyCompletedEventHandler GetSalesBackorderByKeyCompleted {
            add { getSalesBackorderByKeyCompleted += value; }
            remove { getSalesBackorderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderByKeyCompletedEventHandler GetSalesFulfillmentOrderByKeyCompleted {
            add { getSalesFulfillmentOrderByKeyCompleted += value; }
            // A handler stays in the list, and stays reachable through this proxy instance, until
            // it is removed with -=. Removing it explicitly is the only way to drop it while the
            // proxy lives.
            remove { getSalesFulfillmentOrderByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesQuoteByKeyCompletedEventHandler GetSalesQuoteByKeyCompleted {
            add { getSalesQuoteByKeyCompleted += value; }
            remove { getSalesQuoteByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesProcessHoldSetupByKeyCompletedEventHandler GetSalesProcessHoldSetupByKeyCompleted {
            add { getSalesProcessHoldSetupByKeyCompleted += value; }
            // Remove calls the caller makes for the hold setup event do not affect the commissions
            // event below, even when the same method is used for both.
            remove { getSalesProcessHoldSetupByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalespersonCommissionsByKeyCompletedEventHandler GetSalespersonCommissionsByKeyCompleted {
            add { getSalespersonCommissionsByKeyCompleted += value; }
            remove { getSalespersonCommissionsByKeyCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesDocumentListCompletedEventHandler GetSalesDocumentListCompleted {
            add { getSalesDocumentListCompleted += value; }
            // The list events from here down all write to their own fields. Several proxy
            // instances therefore never share subscribers, because each instance holds its own set
            // of fields.
            remove { getSalesDocumentListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesOrderListCompletedEventHandler GetSalesOrderListCompleted {
            add { getSalesOrderListCompleted += value; }
            remove { getSalesOrderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesInvoiceListCompletedEventHandler GetSalesInvoiceListCompleted {
            add { getSalesInvoiceListCompleted += value; }
            // Order is kept: handlers run in the order they were added, and removing one from the
            // middle leaves the others in their original sequence.
            remove { getSalesInvoiceListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesReturnListCompletedEventHandler GetSalesReturnListCompleted {
            add { getSalesReturnListCompleted += value; }
            remove { getSalesReturnListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesBackorderListCompletedEventHandler GetSalesBackorderListCompleted {
            add { getSalesBackorderListCompleted += value; }
            // A handler can be added again after it was fully removed. The field then moves from
            // null back to a one-entry list.
            remove { getSalesBackorderListCompleted -= value; }
        }
        
        /// <remarks/>
        public event GetSalesFulfillmentOrderListCompletedEventHandler GetSalesFulfillmentOrderListCompleted {
            add { getSalesFulfillmentOrderListCompleted += value; }
            // This is the last accessor pair. A handler removed here affects only the fulfillment
            // order list event, and the by-key fulfillment order event keeps its own subscribers.
            remove { getSalesFulfillmentOrderListCompleted -= value; }
        }
    }
}
