/*
 * Client-side SOAP calls that read project records, purchase transactions and vendors by key, list
 * purchase documents by criteria, and create, update or delete vendors and vendor addresses. Each
 * operation has a blocking method that passes its arguments to Invoke and casts the first result.
 * An async overload forwards a null user state to a full overload, which creates a
 * SendOrPostCallback once, stores it in the operation's field and passes it to InvokeAsync. When
 * the call finishes, the base protocol runs that callback with InvokeCompletedEventArgs. A private
 * handler then repackages them into event args and raises the operation's completion event, but
 * only if something has subscribed to it.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Completion handler for the miscellaneous-log lookup. The base protocol runs it through
        /// the stored callback after the call ends, posting it to the synchronization context that
        /// was current when InvokeAsync started the call.
        /// </summary>
        private void OnGetProjectMiscellaneousLogByKeyOperationCompleted(object arg) {
            // With no subscriber, the completion is dropped along with any Error it carries, so a
            // failed async call goes unseen.
            if ((this.getProjectMiscellaneousLogByKeyCompleted != null)) {
                // The parameter is typed object only because SendOrPostCallback requires that
                // signature; InvokeAsync supplies InvokeCompletedEventArgs here.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed on unchanged, so a subscriber
                // can match the reply to the userState it supplied and should check Error and
                // Cancelled before using the result.
                this.getProjectMiscellaneousLogByKeyCompleted(this, new GetProjectMiscellaneousLogByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectBudgetByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectBudget GetProjectBudgetByKey(ProjectBudgetKey key, Context context) {
            // Invoke looks up this method's SOAP metadata by the name string, so the string must
            // match the method name exactly. The array is serialized by position (key first, then
            // context) inside a wrapped element named after the operation. A SOAP fault surfaces
            // here as a thrown exception.
            object[] results = this.Invoke("GetProjectBudgetByKey", new object[] {
                        key,
                        context});
            // results[0] is the deserialized return value; a null element passes the cast as null,
            // so callers should allow for a null budget.
            return ((ProjectBudget)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectBudgetByKeyAsync(ProjectBudgetKey key, Context context) {
            // Calls made through this overload carry a null userState, so their completion events
            // cannot be told apart by UserState.
            this.GetProjectBudgetByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectBudgetByKeyAsync(ProjectBudgetKey key, Context context, object userState) {
            // The callback delegate is created on the first async call and reused for every later
            // budget lookup on this client instance.
            if ((this.GetProjectBudgetByKeyOperationCompleted == null)) {
                // The delegate is bound to this instance's handler, so the completion is raised on
                // the client that started the call.
                this.GetProjectBudgetByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectBudgetByKeyOperationCompleted);
            }
            // InvokeAsync returns immediately; the reply arrives later through the callback, with
            // userState carried into the completion event.
            this.InvokeAsync("GetProjectBudgetByKey", new object[] {
                        key,
                        context}, this.GetProjectBudgetByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Receives the finished budget lookup and turns the raw results into the typed budget
        /// event args.
        /// </summary>
        private void OnGetProjectBudgetByKeyOperationCompleted(object arg) {
            // If no handler is attached, the budget reply and any error are discarded without
            // further notice.
            if ((this.getProjectBudgetByKeyCompleted != null)) {
                // The cast relies on InvokeAsync being the only caller of this callback.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array travels inside the event args; the subscriber reads the
                // budget from them after checking Error.
                this.getProjectBudgetByKeyCompleted(this, new GetProjectBudgetByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectChangeOrderByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectChangeOrder GetProjectChangeOrderByKey(ProjectChangeOrderKey key, Context context) {
            // Same positional packing as the other key lookups: element 0 is the change-order key
            // and element 1 the context. Swapping them would serialize each value under the wrong
            // parameter.
            object[] results = this.Invoke("GetProjectChangeOrderByKey", new object[] {
                        key,
                        context});
            // The cast expects the response to map to ProjectChangeOrder; a missing record comes
            // back as whatever the service sends, possibly null.
            return ((ProjectChangeOrder)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectChangeOrderByKeyAsync(ProjectChangeOrderKey key, Context context) {
            // Delegates with a null userState, so several concurrent change-order lookups started
            // this way share the same UserState in their events.
            this.GetProjectChangeOrderByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectChangeOrderByKeyAsync(ProjectChangeOrderKey key, Context context, object userState) {
            // The callback is allocated only once per client; later calls skip this branch and
            // reuse the stored delegate.
            if ((this.GetProjectChangeOrderByKeyOperationCompleted == null)) {
                this.GetProjectChangeOrderByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectChangeOrderByKeyOperationCompleted);
            }
            // Starts the call without blocking the caller; errors are not thrown here but reported
            // through Error in the completion event.
            this.InvokeAsync("GetProjectChangeOrderByKey", new object[] {
                        key,
                        context}, this.GetProjectChangeOrderByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised for every finished change-order lookup, whether it succeeded, failed or was
        /// cancelled.
        /// </summary>
        private void OnGetProjectChangeOrderByKeyOperationCompleted(object arg) {
            // The subscription is checked at completion time, so a handler attached after the call
            // started still receives this result.
            if ((this.getProjectChangeOrderByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Cancelled is true when the call was cancelled through the base protocol's
                // cancellation for this userState; the results should not be used then.
                this.getProjectChangeOrderByKeyCompleted(this, new GetProjectChangeOrderByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectContractByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectContract GetProjectContractByKey(ProjectContractKey key, Context context) {
            // The operation name in the string and in the SOAP action attribute must agree for the
            // server to dispatch the request to the contract lookup.
            object[] results = this.Invoke("GetProjectContractByKey", new object[] {
                        key,
                        context});
            // Returns the first and only output of the wrapped response as a ProjectContract.
            return ((ProjectContract)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectContractByKeyAsync(ProjectContractKey key, Context context) {
            // Convenience overload; use the three-argument form when the handler needs to
            // correlate replies.
            this.GetProjectContractByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectContractByKeyAsync(ProjectContractKey key, Context context, object userState) {
            // The lazy creation keeps one callback per operation rather than one per call.
            if ((this.GetProjectContractByKeyOperationCompleted == null)) {
                this.GetProjectContractByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectContractByKeyOperationCompleted);
            }
            // The key and context are serialized when the request is sent, not when this method
            // returns.
            this.InvokeAsync("GetProjectContractByKey", new object[] {
                        key,
                        context}, this.GetProjectContractByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for contract lookups; it only translates and forwards the result, it
        /// does no processing of its own.
        /// </summary>
        private void OnGetProjectContractByKeyOperationCompleted(object arg) {
            // Without a subscriber, the contract result is lost, and there is no other way to
            // retrieve it after an async call.
            if ((this.getProjectContractByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // UserState here is the object passed to the three-argument async overload, or
                // null when the short overload was used.
                this.getProjectContractByKeyCompleted(this, new GetProjectContractByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Project GetProjectByKey(ProjectKey key, Context context) {
            // Blocks the calling thread until the project reply arrives or the request fails or
            // times out under the client's settings.
            object[] results = this.Invoke("GetProjectByKey", new object[] {
                        key,
                        context});
            // For example, a ProjectKey naming an existing project yields the deserialized Project
            // from results[0].
            return ((Project)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectByKeyAsync(ProjectKey key, Context context) {
            // Forwards to the full overload with no user state.
            this.GetProjectByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectByKeyAsync(ProjectKey key, Context context, object userState) {
            // Only the first async project lookup on this instance reaches the assignment below.
            if ((this.GetProjectByKeyOperationCompleted == null)) {
                this.GetProjectByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectByKeyOperationCompleted);
            }
            // The wrapped request element is named after the operation, and its child elements
            // follow the array order of key then context.
            this.InvokeAsync("GetProjectByKey", new object[] {
                        key,
                        context}, this.GetProjectByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs after the project lookup finishes and raises the project event.
        /// </summary>
        private void OnGetProjectByKeyOperationCompleted(object arg) {
            // The result is delivered only through this event; calls with no handler attached
            // complete silently.
            if ((this.getProjectByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The typed args keep the raw results array, and the subscriber takes the project
                // from it.
                this.getProjectByKeyCompleted(this, new GetProjectByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectTimesheetByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectTimesheet GetProjectTimesheetByKey(ProjectTimesheetKey key, Context context) {
            // Timesheet lookup: the same key-plus-context request shape, with the result taken
            // from results[0].
            object[] results = this.Invoke("GetProjectTimesheetByKey", new object[] {
                        key,
                        context});
            // A null element in the reply is returned as a null timesheet.
            return ((ProjectTimesheet)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectTimesheetByKeyAsync(ProjectTimesheetKey key, Context context) {
            // No userState is passed, so UserState is null in the completion event.
            this.GetProjectTimesheetByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectTimesheetByKeyAsync(ProjectTimesheetKey key, Context context, object userState) {
            // The stored callback is shared by all timesheet lookups on this instance, including
            // ones that are still running.
            if ((this.GetProjectTimesheetByKeyOperationCompleted == null)) {
                this.GetProjectTimesheetByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectTimesheetByKeyOperationCompleted);
            }
            // Each call gets its own userState, so overlapping timesheet requests can be told
            // apart in the event.
            this.InvokeAsync("GetProjectTimesheetByKey", new object[] {
                        key,
                        context}, this.GetProjectTimesheetByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the timesheet completion event for the finished call.
        /// </summary>
        private void OnGetProjectTimesheetByKeyOperationCompleted(object arg) {
            // No subscriber means the completion, including any failure, is dropped.
            if ((this.getProjectTimesheetByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error is non-null when the request failed; the results should then be ignored.
                this.getProjectTimesheetByKeyCompleted(this, new GetProjectTimesheetByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetProjectEmployeeExpenseByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProjectEmployeeExpense GetProjectEmployeeExpenseByKey(ProjectEmployeeExpenseKey key, Context context) {
            // The operation string, the attribute's action and the method name all use the same
            // name; changing one alone breaks dispatch.
            object[] results = this.Invoke("GetProjectEmployeeExpenseByKey", new object[] {
                        key,
                        context});
            // The cast yields the deserialized expense record, or null if the element is absent.
            return ((ProjectEmployeeExpense)(results[0]));
        }
        
        /// <remarks/>
        public void GetProjectEmployeeExpenseByKeyAsync(ProjectEmployeeExpenseKey key, Context context) {
            // Short overload with a null user state.
            this.GetProjectEmployeeExpenseByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetProjectEmployeeExpenseByKeyAsync(ProjectEmployeeExpenseKey key, Context context, object userState) {
            // A field-level cache keeps each later expense lookup from allocating a new delegate.
            if ((this.GetProjectEmployeeExpenseByKeyOperationCompleted == null)) {
                this.GetProjectEmployeeExpenseByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProjectEmployeeExpenseByKeyOperationCompleted);
            }
            // The reply is routed back through the cached callback to
            // OnGetProjectEmployeeExpenseByKeyOperationCompleted.
            this.InvokeAsync("GetProjectEmployeeExpenseByKey", new object[] {
                        key,
                        context}, this.GetProjectEmployeeExpenseByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Translates the completed expense call into its typed event.
        /// </summary>
        private void OnGetProjectEmployeeExpenseByKeyOperationCompleted(object arg) {
            // An expense result is observable only if the event has a subscriber at the moment the
            // call completes.
            if ((this.getProjectEmployeeExpenseByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The four fields are copied in the order the typed args constructor takes them.
                this.getProjectEmployeeExpenseByKeyCompleted(this, new GetProjectEmployeeExpenseByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseReceiptByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseReceipt GetPurchaseReceiptByKey(PurchaseTransactionKey key, Context context) {
            // The receipt lookup takes a PurchaseTransactionKey, the same key type the invoice
            // lookup uses; the operation name alone decides which document type the service
            // returns.
            object[] results = this.Invoke("GetPurchaseReceiptByKey", new object[] {
                        key,
                        context});
            // The first result is cast to PurchaseReceipt.
            return ((PurchaseReceipt)(results[0]));
        }
        
        /// <remarks/>
        public void GetPurchaseReceiptByKeyAsync(PurchaseTransactionKey key, Context context) {
            // Passes null as userState.
            this.GetPurchaseReceiptByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetPurchaseReceiptByKeyAsync(PurchaseTransactionKey key, Context context, object userState) {
            // The callback for receipt lookups is created once and stays stored on this instance.
            if ((this.GetPurchaseReceiptByKeyOperationCompleted == null)) {
                this.GetPurchaseReceiptByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseReceiptByKeyOperationCompleted);
            }
            // The key, context and userState are given to InvokeAsync; only userState comes back
            // in the completion event.
            this.InvokeAsync("GetPurchaseReceiptByKey", new object[] {
                        key,
                        context}, this.GetPurchaseReceiptByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handler for finished receipt lookups.
        /// </summary>
        private void OnGetPurchaseReceiptByKeyOperationCompleted(object arg) {
            // If nobody is listening, the receipt and any error are discarded.
            if ((this.getPurchaseReceiptByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The subscriber receives the raw results wrapped in the receipt-specific args.
                this.getPurchaseReceiptByKeyCompleted(this, new GetPurchaseReceiptByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseInvoiceByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseInvoice GetPurchaseInvoiceByKey(PurchaseTransactionKey key, Context context) {
            // Same key type as the receipt lookup, but sent to the invoice operation. Passing a
            // receipt's key here asks the service for an invoice with that key.
            object[] results = this.Invoke("GetPurchaseInvoiceByKey", new object[] {
                        key,
                        context});
            // The first result is cast to PurchaseInvoice.
            return ((PurchaseInvoice)(results[0]));
        }
        
        /// <remarks/>
        public void GetPurchaseInvoiceByKeyAsync(PurchaseTransactionKey key, Context context) {
            // Forwards with no user state.
            this.GetPurchaseInvoiceByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetPurchaseInvoiceByKeyAsync(PurchaseTransactionKey key, Context context, object userState) {
            // Lazy one-time setup of the invoice callback.
            if ((this.GetPurchaseInvoiceByKeyOperationCompleted == null)) {
                this.GetPurchaseInvoiceByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseInvoiceByKeyOperationCompleted);
            }
            // The request is issued in the background, and the caller's thread continues.
            this.InvokeAsync("GetPurchaseInvoiceByKey", new object[] {
                        key,
                        context}, this.GetPurchaseInvoiceByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completes an invoice lookup by raising its event.
        /// </summary>
        private void OnGetPurchaseInvoiceByKeyOperationCompleted(object arg) {
            // A missing subscription silently ends the invoice call.
            if ((this.getPurchaseInvoiceByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Cancelled flag lets the handler skip results from calls it cancelled.
                this.getPurchaseInvoiceByKeyCompleted(this, new GetPurchaseInvoiceByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseOrderList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseOrderSummary[] GetPurchaseOrderList(PurchaseOrderCriteria criteria, Context context) {
            // List operations send a criteria object instead of a key; the server applies the
            // filter, and the whole matching set returns in one response.
            object[] results = this.Invoke("GetPurchaseOrderList", new object[] {
                        criteria,
                        context});
            // results[0] is the whole array: a reply holding three summaries comes back as an
            // array of length 3. Callers should be ready for a null or empty array when nothing
            // matches.
            return ((PurchaseOrderSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPurchaseOrderListAsync(PurchaseOrderCriteria criteria, Context context) {
            // Passes null userState to the full overload.
            this.GetPurchaseOrderListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPurchaseOrderListAsync(PurchaseOrderCriteria criteria, Context context, object userState) {
            // The purchase-order list callback is built once per client.
            if ((this.GetPurchaseOrderListOperationCompleted == null)) {
                this.GetPurchaseOrderListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseOrderListOperationCompleted);
            }
            // The criteria object is serialized with the request.
            this.InvokeAsync("GetPurchaseOrderList", new object[] {
                        criteria,
                        context}, this.GetPurchaseOrderListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raised when a purchase-order list call finishes.
        /// </summary>
        private void OnGetPurchaseOrderListOperationCompleted(object arg) {
            // The list result is dropped if the event has no handler.
            if ((this.getPurchaseOrderListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The summaries array reaches the subscriber inside the list-specific args.
                this.getPurchaseOrderListCompleted(this, new GetPurchaseOrderListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseReceiptList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseReceiptSummary[] GetPurchaseReceiptList(PurchaseReceiptCriteria criteria, Context context) {
            // Receipt listing follows the order listing, with PurchaseReceiptCriteria as the
            // filter.
            object[] results = this.Invoke("GetPurchaseReceiptList", new object[] {
                        criteria,
                        context});
            // The array cast covers the whole list. The code does no paging, so the length is
            // whatever the service returned.
            return ((PurchaseReceiptSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPurchaseReceiptListAsync(PurchaseReceiptCriteria criteria, Context context) {
            // Forwards with a null user state.
            this.GetPurchaseReceiptListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPurchaseReceiptListAsync(PurchaseReceiptCriteria criteria, Context context, object userState) {
            // The stored callback is reused by every receipt-list call on this instance.
            if ((this.GetPurchaseReceiptListOperationCompleted == null)) {
                this.GetPurchaseReceiptListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseReceiptListOperationCompleted);
            }
            // The criteria and context are sent in the background, and completion arrives on the
            // captured context.
            this.InvokeAsync("GetPurchaseReceiptList", new object[] {
                        criteria,
                        context}, this.GetPurchaseReceiptListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Handles finished receipt-list calls.
        /// </summary>
        private void OnGetPurchaseReceiptListOperationCompleted(object arg) {
            // No subscriber means the receipt list is never delivered.
            if ((this.getPurchaseReceiptListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Error should be checked before the subscriber reads the array from the args.
                this.getPurchaseReceiptListCompleted(this, new GetPurchaseReceiptListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetPurchaseInvoiceList", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PurchaseInvoiceSummary[] GetPurchaseInvoiceList(PurchaseInvoiceCriteria criteria, Context context) {
            // Invoice listing takes PurchaseInvoiceCriteria and returns summaries rather than full
            // invoices; a full record needs GetPurchaseInvoiceByKey.
            object[] results = this.Invoke("GetPurchaseInvoiceList", new object[] {
                        criteria,
                        context});
            // Casts the first output to a PurchaseInvoiceSummary array.
            return ((PurchaseInvoiceSummary[])(results[0]));
        }
        
        /// <remarks/>
        public void GetPurchaseInvoiceListAsync(PurchaseInvoiceCriteria criteria, Context context) {
            // Short overload with null userState.
            this.GetPurchaseInvoiceListAsync(criteria, context, null);
        }
        
        /// <remarks/>
        public void GetPurchaseInvoiceListAsync(PurchaseInvoiceCriteria criteria, Context context, object userState) {
            // One-time creation of the invoice-list callback.
            if ((this.GetPurchaseInvoiceListOperationCompleted == null)) {
                this.GetPurchaseInvoiceListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPurchaseInvoiceListOperationCompleted);
            }
            // Starts the invoice-list request without blocking.
            this.InvokeAsync("GetPurchaseInvoiceList", new object[] {
                        criteria,
                        context}, this.GetPurchaseInvoiceListOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the invoice-list completion event.
        /// </summary>
        private void OnGetPurchaseInvoiceListOperationCompleted(object arg) {
            // An unsubscribed invoice-list completion is discarded.
            if ((this.getPurchaseInvoiceListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards the raw results and status fields in the typed args.
                this.getPurchaseInvoiceListCompleted(this, new GetPurchaseInvoiceListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateVendor", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateVendor(Vendor vendor, Context context, Policy policy) {
            // Write operations send three parts: the record, the context, then the policy. The
            // array returned by Invoke is ignored because nothing is returned, so success means
            // only that no exception was thrown.
            this.Invoke("CreateVendor", new object[] {
                        vendor,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateVendorAsync(Vendor vendor, Context context, Policy policy) {
            // Forwards with null userState; the policy is passed through unchanged.
            this.CreateVendorAsync(vendor, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateVendorAsync(Vendor vendor, Context context, Policy policy, object userState) {
            // The create-vendor callback is built on first use.
            if ((this.CreateVendorOperationCompleted == null)) {
                this.CreateVendorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateVendorOperationCompleted);
            }
            // The order of vendor, context, policy must match the parameter order for the wrapped
            // request to serialize correctly.
            this.InvokeAsync("CreateVendor", new object[] {
                        vendor,
                        context,
                        policy}, this.CreateVendorOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for vendor creation; there is no result to pass on, only success, failure or
        /// cancellation.
        /// </summary>
        private void OnCreateVendorOperationCompleted(object arg) {
            // Without a handler, a failed async create goes unreported.
            if ((this.createVendorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Plain AsyncCompletedEventArgs is used, and invokeArgs.Results is not forwarded,
                // since the operation returns nothing.
                this.createVendorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateVendorAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CreateVendorAddress(VendorAddress address, Context context, Policy policy) {
            // Creates a vendor address with the same record, context and policy layout as vendor
            // creation.
            this.Invoke("CreateVendorAddress", new object[] {
                        address,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void CreateVendorAddressAsync(VendorAddress address, Context context, Policy policy) {
            // Null userState overload for address creation.
            this.CreateVendorAddressAsync(address, context, policy, null);
        }
        
        /// <remarks/>
        public void CreateVendorAddressAsync(VendorAddress address, Context context, Policy policy, object userState) {
            // The callback for address creation is created once.
            if ((this.CreateVendorAddressOperationCompleted == null)) {
                this.CreateVendorAddressOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateVendorAddressOperationCompleted);
            }
            // The address is sent in the background; the outcome arrives only through the
            // completion event.
            this.InvokeAsync("CreateVendorAddress", new object[] {
                        address,
                        context,
                        policy}, this.CreateVendorAddressOperationCompleted, userState);
        }
        
        /// <summary>
        /// Reports completion of an address create.
        /// </summary>
        private void OnCreateVendorAddressOperationCompleted(object arg) {
            // The outcome is lost if no one has subscribed.
            if ((this.createVendorAddressCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Carries only Error, Cancelled and UserState, because there is no return value.
                this.createVendorAddressCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateVendor", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateVendor(Vendor vendor, Context context, Policy policy) {
            // The update sends the full Vendor object with the policy. No result comes back, so
            // the caller must fetch the vendor again to see the stored state.
            this.Invoke("UpdateVendor", new object[] {
                        vendor,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateVendorAsync(Vendor vendor, Context context, Policy policy) {
            // Forwards with no user state.
            this.UpdateVendorAsync(vendor, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateVendorAsync(Vendor vendor, Context context, Policy policy, object userState) {
            // The update-vendor callback is cached after the first call.
            if ((this.UpdateVendorOperationCompleted == null)) {
                this.UpdateVendorOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateVendorOperationCompleted);
            }
            // The vendor, context and policy are serialized positionally for the update.
            this.InvokeAsync("UpdateVendor", new object[] {
                        vendor,
                        context,
                        policy}, this.UpdateVendorOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for vendor updates.
        /// </summary>
        private void OnUpdateVendorOperationCompleted(object arg) {
            // An unsubscribed update completion drops any error it holds.
            if ((this.updateVendorCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Uses the general event args, since the update returns nothing.
                this.updateVendorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateVendorAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateVendorAddress(VendorAddress address, Context context, Policy policy) {
            // Updates a vendor address with the same record, context and policy layout.
            this.Invoke("UpdateVendorAddress", new object[] {
                        address,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void UpdateVendorAddressAsync(VendorAddress address, Context context, Policy policy) {
            // Null userState overload for address updates.
            this.UpdateVendorAddressAsync(address, context, policy, null);
        }
        
        /// <remarks/>
        public void UpdateVendorAddressAsync(VendorAddress address, Context context, Policy policy, object userState) {
            // The callback for address updates is built once per client.
            if ((this.UpdateVendorAddressOperationCompleted == null)) {
                this.UpdateVendorAddressOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateVendorAddressOperationCompleted);
            }
            // Sends the address update without waiting for the reply.
            this.InvokeAsync("UpdateVendorAddress", new object[] {
                        address,
                        context,
                        policy}, this.UpdateVendorAddressOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for address updates.
        /// </summary>
        private void OnUpdateVendorAddressOperationCompleted(object arg) {
            // If the event is unhandled, the update's outcome is not observable.
            if ((this.updateVendorAddressCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only the status fields are passed on; there is no result.
                this.updateVendorAddressCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteVendorAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteVendorAddress(VendorAddressKey key, Context context, Policy policy) {
            // Deletion sends only a VendorAddressKey, not the full address, together with the
            // context and policy.
            this.Invoke("DeleteVendorAddress", new object[] {
                        key,
                        context,
                        policy});
        }
        
        /// <remarks/>
        public void DeleteVendorAddressAsync(VendorAddressKey key, Context context, Policy policy) {
            // Forwards the delete with a null user state.
            this.DeleteVendorAddressAsync(key, context, policy, null);
        }
        
        /// <remarks/>
        public void DeleteVendorAddressAsync(VendorAddressKey key, Context context, Policy policy, object userState) {
            // The callback for address deletes is created on the first call.
            if ((this.DeleteVendorAddressOperationCompleted == null)) {
                this.DeleteVendorAddressOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteVendorAddressOperationCompleted);
            }
            // Starts the delete in the background; a failure appears only as Error in the event.
            this.InvokeAsync("DeleteVendorAddress", new object[] {
                        key,
                        context,
                        policy}, this.DeleteVendorAddressOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for address deletes.
        /// </summary>
        private void OnDeleteVendorAddressOperationCompleted(object arg) {
            // The delete event field's name starts with a capital letter, unlike most of its
            // siblings; this handler reads and raises exactly that field.
            if ((this.DeleteVendorAddressCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Delete completions carry no results, only Error, Cancelled and UserState.
                this.DeleteVendorAddressCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Vendor GetVendorByKey(VendorKey key, Context context) {
            // Vendor lookup by VendorKey, using the usual two-part key and context request.
            object[] results = this.Invoke("GetVendorByKey", new object[] {
                        key,
                        context});
            // The first result is cast to Vendor; a null element comes back as null.
            return ((Vendor)(results[0]));
        }
        
        /// <remarks/>
        public void GetVendorByKeyAsync(VendorKey key, Context context) {
            // Forwards with null userState.
            this.GetVendorByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetVendorByKeyAsync(VendorKey key, Context context, object userState) {
            // The vendor-lookup callback is cached on first use.
            if ((this.GetVendorByKeyOperationCompleted == null)) {
                this.GetVendorByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorByKeyOperationCompleted);
            }
            // Sends the vendor lookup in the background.
            this.InvokeAsync("GetVendorByKey", new object[] {
                        key,
                        context}, this.GetVendorByKeyOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion handler for vendor lookups.
        /// </summary>
        private void OnGetVendorByKeyOperationCompleted(object arg) {
            // Like the delete event, this field is capitalized, and the handler raises exactly
            // that member.
            if ((this.GetVendorByKeyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results go into the vendor-specific args, and the subscriber takes the
                // vendor from them.
                this.GetVendorByKeyCompleted(this, new GetVendorByKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/GetVendorAddressByKey", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public VendorAddress GetVendorAddressByKey(VendorAddressKey key, Context context) {
            // The address lookup takes the same VendorAddressKey that the delete operation uses.
            object[] results = this.Invoke("GetVendorAddressByKey", new object[] {
                        key,
                        context});
            // Returns the first result as a VendorAddress, or null if the element is absent.
            return ((VendorAddress)(results[0]));
        }
        
        /// <remarks/>
        public void GetVendorAddressByKeyAsync(VendorAddressKey key, Context context) {
            // Forwards with a null user state.
            this.GetVendorAddressByKeyAsync(key, context, null);
        }
        
        /// <remarks/>
        public void GetVendorAddressByKeyAsync(VendorAddressKey key, Context context, object userState) {
            // The address-lookup callback is created once and then reused.
            if ((this.GetVendorAddressByKeyOperationCompleted == null)) {
                this.GetVendorAddressByKeyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVendorAddressByKeyOperationCompleted);
            }
            // Hands the key, context and cached callback to InvokeAsync. The reply reaches
            // OnGetVendorAddressByKeyOperationCompleted on the captured synchronization context.
            this.InvokeAsync("GetVendorAddressByKey", new object[] {
                        key,
                        context}, this.GetVendorAddressByKeyOperationCompleted, userState);
        }
    }
}
