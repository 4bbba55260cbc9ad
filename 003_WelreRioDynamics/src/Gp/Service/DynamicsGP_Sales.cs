#pragma warning disable 1591

namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public void GetSalesOrderByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // The callback field is built once and then reused, so every asynchronous
            // GetSalesOrderByKey call on this client instance goes through the same delegate.
            if ((this.GetSalesOrderByKeyOperationCompleted == null)) {
                // The delegate wraps the private completion handler below. InvokeAsync posts to it
                // through the context captured when the call starts, so the handler runs there and
                // not on a worker thread.
                this.GetSalesOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesOrderByKeyOperationCompleted);
            }
            // The operation name must match the method name the base class reflects on, or the
            // SOAP mapping lookup fails. The argument array keeps the same order as the method's
            // parameters, key first and context second.
            this.InvokeAsync("GetSalesOrderByKey", new object[] {
                        key,
                        context}, this.GetSalesOrderByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// InvokeAsync calls this handler when the request finishes, whether it succeeds, fails or
        /// is cancelled. The arg parameter is typed as object only because of the
        /// SendOrPostCallback signature.
        /// </summary>
        private void OnGetSalesOrderByKeyOperationCompleted(object arg) {
            // With no subscriber attached the outcome is dropped, and that includes any exception
            // stored in Error, so a caller who never subscribes gets no sign of failure.
            if ((this.getSalesOrderByKeyCompleted != null)) {
                // The cast relies on InvokeAsync always handing its own completion arguments to
                // the callback. Any other argument type would throw InvalidCastException here.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args carry the raw Results array. Error, Cancelled and UserState are
                // copied through unchanged, so the subscriber sees the same userState object that
                // was passed to the Async call.
                this.getSalesOrderByKeyCompleted(this, new GetSalesOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesInvoiceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesInvoice GetSalesInvoiceByKey(SalesDocumentKey key, Context context) {
            // Invoke serializes key and context as document/literal, wrapped in an element named
            // after the operation, and blocks until the response arrives. A SOAP fault from the
            // server is raised as an exception from this call.
            object[] results = this.Invoke("GetSalesInvoiceByKey", new object[] {
                        key,
                        context});
            // With the wrapped style the return value is the first element of the results array. A
            // null response element passes through the cast as null instead of throwing.
            return ((SalesInvoice)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesInvoiceByKeyAsync(SalesDocumentKey key, Context context) {
            // Passes a null userState, so the completed event cannot tell this call apart from
            // other pending calls of the same operation.
            this.GetSalesInvoiceByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesInvoiceByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // Same lazy setup as for sales orders. Any later change to this field's target changes
            // completion handling for every asynchronous invoice read on this instance.
            if ((this.GetSalesInvoiceByKeyOperationCompleted == null)) {
                this.GetSalesInvoiceByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesInvoiceByKeyOperationCompleted);
            }
            // The userState given here comes back unchanged in the completed event args. It is
            // also the token that CancelAsync uses to pick out this request.
            this.InvokeAsync("GetSalesInvoiceByKey", new object[] {
                        key,
                        context}, this.GetSalesInvoiceByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs once for each finished asynchronous invoice read. Example: two calls started with
        /// states "a" and "b" produce two events, each carrying its own state.
        /// </summary>
        private void OnGetSalesInvoiceByKeyOperationCompleted(object arg) {
            if ((this.getSalesInvoiceByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The invoice-specific args type lets subscribers read the result without casting
                // Results[0] themselves.
                this.getSalesInvoiceByKeyCompleted(this, new GetSalesInvoiceByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesReturnByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesReturn GetSalesReturnByKey(SalesDocumentKey key, Context context) {
            // Uses the same SalesDocumentKey type as the order, invoice, backorder, fulfillment
            // order and quote reads. The operation name alone decides which document type the
            // server looks up.
            object[] results = this.Invoke("GetSalesReturnByKey", new object[] {
                        key,
                        context});
            // The cast expects a SalesReturn. If the server answers with an element that
            // deserializes to some other type, an InvalidCastException is thrown here and not
            // inside Invoke.
            return ((SalesReturn)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesReturnByKeyAsync(SalesDocumentKey key, Context context) {
            // Convenience overload with no state. It is fine when at most one return read is
            // outstanding or when callers do not need to match results.
            this.GetSalesReturnByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesReturnByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // The check and the assignment are not synchronized. Two threads starting the first
            // call together may each create a delegate, and the last one assigned is the one kept.
            if ((this.GetSalesReturnByKeyOperationCompleted == null)) {
                this.GetSalesReturnByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesReturnByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalesReturnByKey", new object[] {
                        key,
                        context}, this.GetSalesReturnByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion path for asynchronous return reads. A cancelled call still arrives here with
        /// Cancelled set, so subscribers should check Cancelled and Error before reading the
        /// result.
        /// </summary>
        private void OnGetSalesReturnByKeyOperationCompleted(object arg) {
            if ((this.getSalesReturnByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // A subscriber that reads the result while Error is set should expect the args
                // object to throw instead of returning data.
                this.getSalesReturnByKeyCompleted(this, new GetSalesReturnByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesBackorderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesBackorder GetSalesBackorderByKey(SalesDocumentKey key, Context context) {
            // Blocking backorder read. The calling thread waits for the full HTTP round trip, so
            // UI code would normally prefer the Async overloads.
            object[] results = this.Invoke("GetSalesBackorderByKey", new object[] {
                        key,
                        context});
            // Only the first results entry is used. The wrapped response for this operation
            // carries a single return value and no out parameters.
            return ((SalesBackorder)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesBackorderByKeyAsync(SalesDocumentKey key, Context context) {
            // Forwards to the three-argument overload, which owns all the setup logic.
            this.GetSalesBackorderByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesBackorderByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // The callback field is only ever created here and never reset, so after the first
            // call this check is always false for the life of the instance.
            if ((this.GetSalesBackorderByKeyOperationCompleted == null)) {
                this.GetSalesBackorderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesBackorderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalesBackorderByKey", new object[] {
                        key,
                        context}, this.GetSalesBackorderByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised in the synchronization context captured when the asynchronous backorder read
        /// started. Handlers must not assume they run on a thread pool thread.
        /// </summary>
        private void OnGetSalesBackorderByKeyOperationCompleted(object arg) {
            if ((this.getSalesBackorderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The backorder-specific args object is created fresh for each completion and is
                // not cached or shared.
                this.getSalesBackorderByKeyCompleted(this, new GetSalesBackorderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesFulfillmentOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesFulfillmentOrder GetSalesFulfillmentOrderByKey(SalesDocumentKey key, Context context) {
            // Fulfillment orders are fetched with the same key shape as the other sales documents,
            // a SalesDocumentKey plus a Context.
            object[] results = this.Invoke("GetSalesFulfillmentOrderByKey", new object[] {
                        key,
                        context});
            // The cast target must stay in line with the XML mapping for this operation's
            // response. If the two differ, the result is a runtime cast failure and not a compile
            // error.
            return ((SalesFulfillmentOrder)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesFulfillmentOrderByKeyAsync(SalesDocumentKey key, Context context) {
            // Same null-state forwarding as the other two-argument Async overloads.
            this.GetSalesFulfillmentOrderByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesFulfillmentOrderByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // One callback field per operation keeps each operation's completion routing apart. A
            // fulfillment order completion never reaches the backorder handler.
            if ((this.GetSalesFulfillmentOrderByKeyOperationCompleted == null)) {
                this.GetSalesFulfillmentOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesFulfillmentOrderByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalesFulfillmentOrderByKey", new object[] {
                        key,
                        context}, this.GetSalesFulfillmentOrderByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for asynchronous fulfillment order reads. It does nothing unless the matching
        /// event has a subscriber.
        /// </summary>
        private void OnGetSalesFulfillmentOrderByKeyOperationCompleted(object arg) {
            if ((this.getSalesFulfillmentOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // All four InvokeCompletedEventArgs values are passed on so the typed args can
                // expose the result, the failure and the cancellation flag.
                this.getSalesFulfillmentOrderByKeyCompleted(this, new GetSalesFulfillmentOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesQuoteByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesQuote GetSalesQuoteByKey(SalesDocumentKey key, Context context) {
            // Quote read by document key. Like every blocking call here, it throws instead of
            // returning when the request or the SOAP call fails.
            object[] results = this.Invoke("GetSalesQuoteByKey", new object[] {
                        key,
                        context});
            // Returns the single deserialized quote, or null when the response element is empty.
            return ((SalesQuote)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesQuoteByKeyAsync(SalesDocumentKey key, Context context) {
            // Null userState variant of the asynchronous quote read.
            this.GetSalesQuoteByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesQuoteByKeyAsync(SalesDocumentKey key, Context context, object userState) {
            // The lazily created callback lets repeated asynchronous quote reads share one
            // delegate instead of building a new one for each call.
            if ((this.GetSalesQuoteByKeyOperationCompleted == null)) {
                this.GetSalesQuoteByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesQuoteByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalesQuoteByKey", new object[] {
                        key,
                        context}, this.GetSalesQuoteByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Turns the untyped completion into the quote-specific event.
        /// </summary>
        private void OnGetSalesQuoteByKeyOperationCompleted(object arg) {
            if ((this.getSalesQuoteByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // UserState is passed through unchanged, so a caller can tag each quote request,
                // for example with its key, and match the responses.
                this.getSalesQuoteByKeyCompleted(this, new GetSalesQuoteByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesProcessHoldSetupByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesProcessHoldSetup GetSalesProcessHoldSetupByKey(SalesProcessHoldSetupKey key, Context context) {
            // This operation takes a SalesProcessHoldSetupKey instead of a SalesDocumentKey. The
            // argument array still keeps the key-then-context order the server expects.
            object[] results = this.Invoke("GetSalesProcessHoldSetupByKey", new object[] {
                        key,
                        context});
            // Returns one hold setup record. The list variant further down returns an array of the
            // same SalesProcessHoldSetup type and not a summary type.
            return ((SalesProcessHoldSetup)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesProcessHoldSetupByKeyAsync(SalesProcessHoldSetupKey key, Context context) {
            // Forwards with a null state like the other short overloads.
            this.GetSalesProcessHoldSetupByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalesProcessHoldSetupByKeyAsync(SalesProcessHoldSetupKey key, Context context, object userState) {
            // Caches the delegate for asynchronous hold setup reads by key.
            if ((this.GetSalesProcessHoldSetupByKeyOperationCompleted == null)) {
                this.GetSalesProcessHoldSetupByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesProcessHoldSetupByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalesProcessHoldSetupByKey", new object[] {
                        key,
                        context}, this.GetSalesProcessHoldSetupByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for hold setup reads by key. It only builds args when the event has a
        /// handler.
        /// </summary>
        private void OnGetSalesProcessHoldSetupByKeyOperationCompleted(object arg) {
            if ((this.getSalesProcessHoldSetupByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Completed args for hold setup reads by key are created here from the base
                // class's completion data.
                this.getSalesProcessHoldSetupByKeyCompleted(this, new GetSalesProcessHoldSetupByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalespersonCommissionsByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalespersonCommissions GetSalespersonCommissionsByKey(SalespersonCommissionsKey key, Context context) {
            // Commissions are looked up with their own key type, SalespersonCommissionsKey. As
            // with all reads here, the Context travels as the second SOAP parameter.
            object[] results = this.Invoke("GetSalespersonCommissionsByKey", new object[] {
                        key,
                        context});
            // The first results entry is the commissions record for the given key.
            return ((SalespersonCommissions)(results[0]));
        }
        
        /// <remarks/>
        public void GetSalespersonCommissionsByKeyAsync(SalespersonCommissionsKey key, Context context) {
            // No-state overload for the asynchronous commissions read.
            this.GetSalespersonCommissionsByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetSalespersonCommissionsByKeyAsync(SalespersonCommissionsKey key, Context context, object userState) {
            // Sets up the shared completion delegate the first time a commissions read runs
            // asynchronously.
            if ((this.GetSalespersonCommissionsByKeyOperationCompleted == null)) {
                this.GetSalespersonCommissionsByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalespersonCommissionsByKeyOperationCompleted);
            }
            this.InvokeAsync("GetSalespersonCommissionsByKey", new object[] {
                        key,
                        context}, this.GetSalespersonCommissionsByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the commissions event when a subscriber exists and otherwise drops the result.
        /// </summary>
        private void OnGetSalespersonCommissionsByKeyOperationCompleted(object arg) {
            if ((this.getSalespersonCommissionsByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the completion data in the commissions-specific args type for subscribers.
                this.getSalespersonCommissionsByKeyCompleted(this, new GetSalespersonCommissionsByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesDocumentList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesDocumentSummary[] GetSalesDocumentList(SalesDocumentCriteria criteria, Context context) {
            // First of the list reads. A criteria object replaces the key, and the server returns
            // every matching sales document as a summary.
            object[] results = this.Invoke("GetSalesDocumentList", new object[] {
                        criteria,
                        context});
            // The whole response is cast as an array, so callers get every matching summary at
            // once. There is no paging at this level.
            return ((SalesDocumentSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesDocumentListAsync(SalesDocumentCriteria criteria, Context context) {
            // Starts the document list read with no user state.
            this.GetSalesDocumentListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesDocumentListAsync(SalesDocumentCriteria criteria, Context context, object userState) {
            // List reads use the same lazily cached callback scheme as the key reads.
            if ((this.GetSalesDocumentListOperationCompleted == null)) {
                this.GetSalesDocumentListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesDocumentListOperationCompleted);
            }
            this.InvokeAsync("GetSalesDocumentList", new object[] {
                        criteria,
                        context}, this.GetSalesDocumentListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the asynchronous document list.
        /// </summary>
        private void OnGetSalesDocumentListOperationCompleted(object arg) {
            if ((this.getSalesDocumentListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args hand the summary array to subscribers together with the error and
                // cancellation flags.
                this.getSalesDocumentListCompleted(this, new GetSalesDocumentListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesOrderSummary[] GetSalesOrderList(SalesOrderCriteria criteria, Context context) {
            // Order list read. It uses SalesOrderCriteria, which is separate from the general
            // document criteria above, and returns order summaries.
            object[] results = this.Invoke("GetSalesOrderList", new object[] {
                        criteria,
                        context});
            // The result is an array of order summaries. A full order still needs
            // GetSalesOrderByKey.
            return ((SalesOrderSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesOrderListAsync(SalesOrderCriteria criteria, Context context) {
            // Forwards to the state-taking overload with null.
            this.GetSalesOrderListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesOrderListAsync(SalesOrderCriteria criteria, Context context, object userState) {
            // One-time delegate creation for asynchronous order list reads.
            if ((this.GetSalesOrderListOperationCompleted == null)) {
                this.GetSalesOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesOrderListOperationCompleted);
            }
            this.InvokeAsync("GetSalesOrderList", new object[] {
                        criteria,
                        context}, this.GetSalesOrderListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised when an asynchronous order list read ends, in the context that started it.
        /// </summary>
        private void OnGetSalesOrderListOperationCompleted(object arg) {
            if ((this.getSalesOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies the completion data into the order list args.
                this.getSalesOrderListCompleted(this, new GetSalesOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesInvoiceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesInvoiceSummary[] GetSalesInvoiceList(SalesInvoiceCriteria criteria, Context context) {
            // Invoice list read using SalesInvoiceCriteria. Every match comes back in a single
            // blocking response.
            object[] results = this.Invoke("GetSalesInvoiceList", new object[] {
                        criteria,
                        context});
            // Casts the response to invoice summaries.
            return ((SalesInvoiceSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesInvoiceListAsync(SalesInvoiceCriteria criteria, Context context) {
            // Null-state overload for the invoice list.
            this.GetSalesInvoiceListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesInvoiceListAsync(SalesInvoiceCriteria criteria, Context context, object userState) {
            // The callback is cached for every later asynchronous invoice list request on this
            // client.
            if ((this.GetSalesInvoiceListOperationCompleted == null)) {
                this.GetSalesInvoiceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesInvoiceListOperationCompleted);
            }
            this.InvokeAsync("GetSalesInvoiceList", new object[] {
                        criteria,
                        context}, this.GetSalesInvoiceListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for the invoice list, with no effect when nobody subscribed.
        /// </summary>
        private void OnGetSalesInvoiceListOperationCompleted(object arg) {
            if ((this.getSalesInvoiceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds the invoice list args from the base completion data.
                this.getSalesInvoiceListCompleted(this, new GetSalesInvoiceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesReturnList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesReturnSummary[] GetSalesReturnList(SalesReturnCriteria criteria, Context context) {
            // Return list read using SalesReturnCriteria.
            object[] results = this.Invoke("GetSalesReturnList", new object[] {
                        criteria,
                        context});
            // The summaries come back as an array typed for returns.
            return ((SalesReturnSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesReturnListAsync(SalesReturnCriteria criteria, Context context) {
            // Starts an asynchronous return list read without state.
            this.GetSalesReturnListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesReturnListAsync(SalesReturnCriteria criteria, Context context, object userState) {
            // Creates the return list completion delegate on first use.
            if ((this.GetSalesReturnListOperationCompleted == null)) {
                this.GetSalesReturnListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesReturnListOperationCompleted);
            }
            this.InvokeAsync("GetSalesReturnList", new object[] {
                        criteria,
                        context}, this.GetSalesReturnListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handles completion of asynchronous return list reads.
        /// </summary>
        private void OnGetSalesReturnListOperationCompleted(object arg) {
            if ((this.getSalesReturnListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the result, error, cancel flag and state on to return list subscribers.
                this.getSalesReturnListCompleted(this, new GetSalesReturnListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesBackorderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesBackorderSummary[] GetSalesBackorderList(SalesBackorderCriteria criteria, Context context) {
            // Backorder list read. Its criteria type and summary type are both specific to
            // backorders.
            object[] results = this.Invoke("GetSalesBackorderList", new object[] {
                        criteria,
                        context});
            // Casts the response to backorder summaries.
            return ((SalesBackorderSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesBackorderListAsync(SalesBackorderCriteria criteria, Context context) {
            // Null-state backorder list overload.
            this.GetSalesBackorderListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesBackorderListAsync(SalesBackorderCriteria criteria, Context context, object userState) {
            // Lazy callback setup for backorder lists.
            if ((this.GetSalesBackorderListOperationCompleted == null)) {
                this.GetSalesBackorderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesBackorderListOperationCompleted);
            }
            this.InvokeAsync("GetSalesBackorderList", new object[] {
                        criteria,
                        context}, this.GetSalesBackorderListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for backorder lists.
        /// </summary>
        private void OnGetSalesBackorderListOperationCompleted(object arg) {
            if ((this.getSalesBackorderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds typed backorder list args for subscribers.
                this.getSalesBackorderListCompleted(this, new GetSalesBackorderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesFulfillmentOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesFulfillmentOrderSummary[] GetSalesFulfillmentOrderList(SalesFulfillmentOrderCriteria criteria, Context context) {
            // Fulfillment order list read by SalesFulfillmentOrderCriteria.
            object[] results = this.Invoke("GetSalesFulfillmentOrderList", new object[] {
                        criteria,
                        context});
            // Returns the fulfillment order summaries from the first result slot.
            return ((SalesFulfillmentOrderSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesFulfillmentOrderListAsync(SalesFulfillmentOrderCriteria criteria, Context context) {
            // Starts the fulfillment order list read with no state.
            this.GetSalesFulfillmentOrderListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesFulfillmentOrderListAsync(SalesFulfillmentOrderCriteria criteria, Context context, object userState) {
            // Caches the fulfillment order list completion delegate.
            if ((this.GetSalesFulfillmentOrderListOperationCompleted == null)) {
                this.GetSalesFulfillmentOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesFulfillmentOrderListOperationCompleted);
            }
            this.InvokeAsync("GetSalesFulfillmentOrderList", new object[] {
                        criteria,
                        context}, this.GetSalesFulfillmentOrderListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handles completion of fulfillment order list reads.
        /// </summary>
        private void OnGetSalesFulfillmentOrderListOperationCompleted(object arg) {
            if ((this.getSalesFulfillmentOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Raises the fulfillment order list event with the copied completion data.
                this.getSalesFulfillmentOrderListCompleted(this, new GetSalesFulfillmentOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesQuoteList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesQuoteSummary[] GetSalesQuoteList(SalesQuoteCriteria criteria, Context context) {
            // Quote list read by SalesQuoteCriteria.
            object[] results = this.Invoke("GetSalesQuoteList", new object[] {
                        criteria,
                        context});
            // Casts the response to quote summaries.
            return ((SalesQuoteSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesQuoteListAsync(SalesQuoteCriteria criteria, Context context) {
            // Null-state quote list overload.
            this.GetSalesQuoteListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesQuoteListAsync(SalesQuoteCriteria criteria, Context context, object userState) {
            // One-time setup of the quote list completion delegate.
            if ((this.GetSalesQuoteListOperationCompleted == null)) {
                this.GetSalesQuoteListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesQuoteListOperationCompleted);
            }
            this.InvokeAsync("GetSalesQuoteList", new object[] {
                        criteria,
                        context}, this.GetSalesQuoteListOperationCompleted, userState);
        }
        
        /// <summary>
        /// This handler checks and raises the member named GetSalesQuoteListCompleted, with a
        /// capital G. The other handlers above use lowercase-prefixed members.
        /// </summary>
        private void OnGetSalesQuoteListOperationCompleted(object arg) {
            if ((this.GetSalesQuoteListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds the quote list args and raises the event through the same capital-G
                // member it just checked.
                this.GetSalesQuoteListCompleted(this, new GetSalesQuoteListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalesProcessHoldSetupList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalesProcessHoldSetup[] GetSalesProcessHoldSetupList(SalesProcessHoldSetupCriteria criteria, Context context) {
            // Hold setup list read. Unlike the other lists, it returns full SalesProcessHoldSetup
            // records and not summaries.
            object[] results = this.Invoke("GetSalesProcessHoldSetupList", new object[] {
                        criteria,
                        context});
            // Casts the response to an array of full hold setup records.
            return ((SalesProcessHoldSetup[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalesProcessHoldSetupListAsync(SalesProcessHoldSetupCriteria criteria, Context context) {
            // Null-state overload for the hold setup list.
            this.GetSalesProcessHoldSetupListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalesProcessHoldSetupListAsync(SalesProcessHoldSetupCriteria criteria, Context context, object userState) {
            // Caches the hold setup list completion delegate.
            if ((this.GetSalesProcessHoldSetupListOperationCompleted == null)) {
                this.GetSalesProcessHoldSetupListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalesProcessHoldSetupListOperationCompleted);
            }
            this.InvokeAsync("GetSalesProcessHoldSetupList", new object[] {
                        criteria,
                        context}, this.GetSalesProcessHoldSetupListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Like the quote list handler, this checks and raises a capital-G member,
        /// GetSalesProcessHoldSetupListCompleted.
        /// </summary>
        private void OnGetSalesProcessHoldSetupListOperationCompleted(object arg) {
            if ((this.GetSalesProcessHoldSetupListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the completion data for hold setup list subscribers.
                this.GetSalesProcessHoldSetupListCompleted(this, new GetSalesProcessHoldSetupListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetSalespersonCommissionsList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SalespersonCommissionsSummary[] GetSalespersonCommissionsList(SalespersonCommissionsCriteria criteria, Context context) {
            // Commissions list read by SalespersonCommissionsCriteria, returning commission
            // summaries.
            object[] results = this.Invoke("GetSalespersonCommissionsList", new object[] {
                        criteria,
                        context});
            // Casts the response to commission summaries.
            return ((SalespersonCommissionsSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetSalespersonCommissionsListAsync(SalespersonCommissionsCriteria criteria, Context context) {
            // Null-state commissions list overload.
            this.GetSalespersonCommissionsListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetSalespersonCommissionsListAsync(SalespersonCommissionsCriteria criteria, Context context, object userState) {
            // Creates the commissions list completion delegate on first use.
            if ((this.GetSalespersonCommissionsListOperationCompleted == null)) {
                this.GetSalespersonCommissionsListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSalespersonCommissionsListOperationCompleted);
            }
            this.InvokeAsync("GetSalespersonCommissionsList", new object[] {
                        criteria,
                        context}, this.GetSalespersonCommissionsListOperationCompleted, userState);
        }
        
        /// <summary>
        /// This handler also uses a capital-G member, GetSalespersonCommissionsListCompleted, for
        /// both the check and the raise.
        /// </summary>
        private void OnGetSalespersonCommissionsListOperationCompleted(object arg) {
            if ((this.GetSalespersonCommissionsListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Builds the commissions list args from the completion data.
                this.GetSalespersonCommissionsListCompleted(this, new GetSalespersonCommissionsListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetReceivablesInvoiceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReceivablesInvoiceSummary[] GetReceivablesInvoiceList(ReceivablesInvoiceCriteria criteria, Context context) {
            // Receivables invoice list read. It follows the same criteria-plus-context pattern as
            // the sales lists, with ReceivablesInvoiceCriteria.
            object[] results = this.Invoke("GetReceivablesInvoiceList", new object[] {
                        criteria,
                        context});
            // Casts the response to receivables invoice summaries.
            return ((ReceivablesInvoiceSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetReceivablesInvoiceListAsync(ReceivablesInvoiceCriteria criteria, Context context) {
            // Null-state overload for the receivables invoice list.
            this.GetReceivablesInvoiceListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetReceivablesInvoiceListAsync(ReceivablesInvoiceCriteria criteria, Context context, object userState) {
            // Creates the receivables invoice list callback on first use, pointing at
            // OnGetReceivablesInvoiceListOperationCompleted.
            if ((this.GetReceivablesInvoiceListOperationCompleted == null)) {
                this.GetReceivablesInvoiceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetReceivablesInvoiceListOperationCompleted);
            }
            // Starts the request. When it ends, the cached callback receives the completion data,
            // and the caller's userState comes back with it.
            this.InvokeAsync("GetReceivablesInvoiceList", new object[] {
                        criteria,
                        context}, this.GetReceivablesInvoiceListOperationCompleted, userState);
        }
    }
}

#pragma warning restore 1591
