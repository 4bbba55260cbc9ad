/*
 * Wraps remote sales-document and customer operations of a SOAP web service as client methods on
 * the partial DynamicsGP proxy, which derives from SoapHttpClientProtocol. Each operation follows
 * one pattern: a blocking method serializes its three arguments through Invoke, and a pair of
 * asynchronous overloads passes the same arguments to InvokeAsync together with a
 * SendOrPostCallback kept in a per-operation field. When an asynchronous call finishes, a private
 * On...OperationCompleted handler turns the framework's InvokeCompletedEventArgs into an
 * AsyncCompletedEventArgs and raises the matching ...Completed event. No operation returns data,
 * so callers learn of failure only through an exception from the blocking form or the Error
 * property of the event arguments.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The attribute fixes the SOAPAction header and the request and response element
        /// namespaces; with literal use and wrapped style the three parameters are written, in
        /// declaration order, as child elements of a wrapper element named after the operation. If
        /// the action URI or a namespace stops matching what the service expects, the request no
        /// longer matches its contract, so these values must stay in step with the service
        /// description.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void CreateSalesQuote(SalesQuote salesQuote, Context context, Policy policy) {
            // Invoke blocks the calling thread until the response arrives and locates this
            // method's attribute by the name passed in, so the string must equal the method name
            // exactly. The array order must match the parameter order because the elements are
            // serialized by position. A SOAP fault from the server surfaces as a SoapException,
            // and the returned object array is discarded since the operation has no output.
            this.Invoke("CreateSalesQuote", new object[] {
                    salesQuote,
                    context,
                    policy});
        }
        
        /// <summary>
        /// Convenience overload for callers that need no correlation token.
        /// </summary>
        public void CreateSalesQuoteAsync(SalesQuote salesQuote, Context context, Policy policy) {
            // Forwards null as userState, so the completion event carries null in UserState; two
            // calls started this way cannot be told apart in a shared handler, and neither can be
            // cancelled by token.
            this.CreateSalesQuoteAsync(salesQuote, context, policy, null);
        }
        
        /// <summary>
        /// Returns as soon as the request is queued, and the outcome arrives through
        /// CreateSalesQuoteCompleted. userState comes back unchanged in the event arguments and is
        /// also the token that CancelAsync takes to cancel this particular call.
        /// </summary>
        public void CreateSalesQuoteAsync(SalesQuote salesQuote, Context context, Policy policy, object userState) {
            // The delegate is built only on the first asynchronous call of this operation and then
            // reused, so all later calls share one callback instance bound to this proxy.
            if ((this.CreateSalesQuoteOperationCompleted == null)) {
                this.CreateSalesQuoteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesQuoteOperationCompleted);
            }
            // InvokeAsync captures the caller's synchronization context, so the callback, and with
            // it the event, runs on that context, for example the UI thread in a Windows Forms
            // app, rather than on an arbitrary I/O thread.
            this.InvokeAsync("CreateSalesQuote", new object[] {
                        salesQuote,
                        context,
                        policy}, this.CreateSalesQuoteOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs once for each finished asynchronous CreateSalesQuote call, whether it succeeded,
        /// failed or was cancelled.
        /// </summary>
        private void OnCreateSalesQuoteOperationCompleted(object arg) {
            // With no subscriber the outcome is dropped silently, including any Error, so a
            // handler must be attached before the call starts if failures matter.
            if ((this.CreateSalesQuoteCompleted != null)) {
                // InvokeAsync delivers InvokeCompletedEventArgs to this callback; the direct cast
                // would throw if any other object were posted here.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The Results array is left out because the operation returns nothing; only Error,
                // Cancelled and UserState are copied, so a handler has to check Error and
                // Cancelled before treating the quote as created.
                this.CreateSalesQuoteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same wrapped literal binding as the quote call, with its own action URI; the payload
        /// element is the SalesProcessHoldSetup argument, followed by context and policy.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateSalesProcessHoldSetup", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void CreateSalesProcessHoldSetup(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy) {
            // Blocks until the server answers; a fault raises SoapException here instead of
            // returning a status, since the method is void.
            this.Invoke("CreateSalesProcessHoldSetup", new object[] {
                    salesProcessHoldSetup,
                    context,
                    policy});
        }
        
        public void CreateSalesProcessHoldSetupAsync(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy) {
            // Null token, so completions from this overload all report a null UserState.
            this.CreateSalesProcessHoldSetupAsync(salesProcessHoldSetup, context, policy, null);
        }
        
        public void CreateSalesProcessHoldSetupAsync(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy, object userState) {
            // Lazily creates this operation's own callback field; it is separate from the quote
            // callback, so completions of the two operations never reach each other's events.
            if ((this.CreateSalesProcessHoldSetupOperationCompleted == null)) {
                this.CreateSalesProcessHoldSetupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateSalesProcessHoldSetupOperationCompleted);
            }
            // Queues the request with the same three arguments in the same order as the blocking
            // form.
            this.InvokeAsync("CreateSalesProcessHoldSetup", new object[] {
                        salesProcessHoldSetup,
                        context,
                        policy}, this.CreateSalesProcessHoldSetupOperationCompleted, userState);
        }
        
        private void OnCreateSalesProcessHoldSetupOperationCompleted(object arg) {
            // Skips raising the event when nobody subscribed, which also discards any Error from
            // the call.
            if ((this.CreateSalesProcessHoldSetupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Reports only completion status; nothing from the response body is exposed to the
                // handler.
                this.CreateSalesProcessHoldSetupCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Update counterpart for sales orders; it sends the whole SalesOrder object under the
        /// UpdateSalesOrder action rather than a key.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesOrder(SalesOrder salesOrder, Context context, Policy policy) {
            // Serialization uses the runtime values of salesOrder, context and policy at the
            // moment of the call, so changing those objects afterwards has no effect on a request
            // already sent.
            this.Invoke("UpdateSalesOrder", new object[] {
                    salesOrder,
                    context,
                    policy});
        }
        
        public void UpdateSalesOrderAsync(SalesOrder salesOrder, Context context, Policy policy) {
            // Delegates to the four-argument overload with a null userState.
            this.UpdateSalesOrderAsync(salesOrder, context, policy, null);
        }
        
        public void UpdateSalesOrderAsync(SalesOrder salesOrder, Context context, Policy policy, object userState) {
            // First asynchronous UpdateSalesOrder call creates the callback; later calls reuse the
            // stored delegate.
            if ((this.UpdateSalesOrderOperationCompleted == null)) {
                this.UpdateSalesOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesOrderOperationCompleted);
            }
            // Several UpdateSalesOrder calls may be outstanding at once; giving each a distinct
            // userState is what lets the handler pair each completion with its request.
            this.InvokeAsync("UpdateSalesOrder", new object[] {
                        salesOrder,
                        context,
                        policy}, this.UpdateSalesOrderOperationCompleted, userState);
        }
        
        private void OnUpdateSalesOrderOperationCompleted(object arg) {
            // The null check means an unsubscribed event silently ignores both success and
            // failure.
            if ((this.UpdateSalesOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes this proxy as sender, so one handler can serve several proxies and still
                // tell which one finished.
                this.UpdateSalesOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Invoice update follows the same wire shape as the order update, differing only in action
        /// URI, operation name and payload type.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesInvoice(SalesInvoice salesInvoice, Context context, Policy policy) {
            // The operation name passed to Invoke doubles as the key for finding this method's
            // SOAP settings, so renaming the method requires changing this string as well.
            this.Invoke("UpdateSalesInvoice", new object[] {
                    salesInvoice,
                    context,
                    policy});
        }
        
        public void UpdateSalesInvoiceAsync(SalesInvoice salesInvoice, Context context, Policy policy) {
            // Token-free form; the completion arrives with UserState set to null.
            this.UpdateSalesInvoiceAsync(salesInvoice, context, policy, null);
        }
        
        public void UpdateSalesInvoiceAsync(SalesInvoice salesInvoice, Context context, Policy policy, object userState) {
            // Callback field specific to invoice updates, created on first use.
            if ((this.UpdateSalesInvoiceOperationCompleted == null)) {
                this.UpdateSalesInvoiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesInvoiceOperationCompleted);
            }
            // Non-blocking; exceptions from the server are not thrown here but delivered later in
            // the event's Error property.
            this.InvokeAsync("UpdateSalesInvoice", new object[] {
                        salesInvoice,
                        context,
                        policy}, this.UpdateSalesInvoiceOperationCompleted, userState);
        }
        
        private void OnUpdateSalesInvoiceOperationCompleted(object arg) {
            // Handlers attached after the call completes will not see this result.
            if ((this.UpdateSalesInvoiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Cancelled is true when the call was stopped through CancelAsync with the
                // matching token; Error is then not the interesting field.
                this.UpdateSalesInvoiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a SalesReturn document under the UpdateSalesReturn action; the binding settings
        /// are the same as for the other updates.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesReturn(SalesReturn salesReturn, Context context, Policy policy) {
            // Synchronous path; the caller's thread is held for the whole network round trip.
            this.Invoke("UpdateSalesReturn", new object[] {
                    salesReturn,
                    context,
                    policy});
        }
        
        public void UpdateSalesReturnAsync(SalesReturn salesReturn, Context context, Policy policy) {
            // Supplies null for userState.
            this.UpdateSalesReturnAsync(salesReturn, context, policy, null);
        }
        
        public void UpdateSalesReturnAsync(SalesReturn salesReturn, Context context, Policy policy, object userState) {
            // Builds and stores the return-update callback once per proxy instance.
            if ((this.UpdateSalesReturnOperationCompleted == null)) {
                this.UpdateSalesReturnOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesReturnOperationCompleted);
            }
            // The stored callback rather than a fresh delegate is handed to InvokeAsync, so all
            // return updates finish through OnUpdateSalesReturnOperationCompleted.
            this.InvokeAsync("UpdateSalesReturn", new object[] {
                        salesReturn,
                        context,
                        policy}, this.UpdateSalesReturnOperationCompleted, userState);
        }
        
        private void OnUpdateSalesReturnOperationCompleted(object arg) {
            // Completion is dropped when UpdateSalesReturnCompleted has no handlers.
            if ((this.UpdateSalesReturnCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Translates the framework arguments into the general AsyncCompletedEventArgs
                // shape shared by every event in this proxy.
                this.UpdateSalesReturnCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Backorder update; the payload is a SalesBackorder object sent whole.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesBackorder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesBackorder(SalesBackorder salesBackorder, Context context, Policy policy) {
            // Any SoapException or transport exception propagates straight to the caller of this
            // method.
            this.Invoke("UpdateSalesBackorder", new object[] {
                    salesBackorder,
                    context,
                    policy});
        }
        
        public void UpdateSalesBackorderAsync(SalesBackorder salesBackorder, Context context, Policy policy) {
            // Forwards with a null token.
            this.UpdateSalesBackorderAsync(salesBackorder, context, policy, null);
        }
        
        public void UpdateSalesBackorderAsync(SalesBackorder salesBackorder, Context context, Policy policy, object userState) {
            // Creates the backorder-update callback on the first asynchronous call only.
            if ((this.UpdateSalesBackorderOperationCompleted == null)) {
                this.UpdateSalesBackorderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesBackorderOperationCompleted);
            }
            // Argument order here must stay the same as in the synchronous call and the method
            // signature.
            this.InvokeAsync("UpdateSalesBackorder", new object[] {
                        salesBackorder,
                        context,
                        policy}, this.UpdateSalesBackorderOperationCompleted, userState);
        }
        
        private void OnUpdateSalesBackorderOperationCompleted(object arg) {
            // Absent subscribers mean the outcome is ignored.
            if ((this.UpdateSalesBackorderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies Error, Cancelled and UserState; the response carries no payload to
                // forward.
                this.UpdateSalesBackorderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fulfillment order update; same wrapped literal binding, its own action URI.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesFulfillmentOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesFulfillmentOrder(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy) {
            // Blocks until the server replies or a fault is raised.
            this.Invoke("UpdateSalesFulfillmentOrder", new object[] {
                    salesFulfillmentOrder,
                    context,
                    policy});
        }
        
        public void UpdateSalesFulfillmentOrderAsync(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy) {
            // Null userState overload.
            this.UpdateSalesFulfillmentOrderAsync(salesFulfillmentOrder, context, policy, null);
        }
        
        public void UpdateSalesFulfillmentOrderAsync(SalesFulfillmentOrder salesFulfillmentOrder, Context context, Policy policy, object userState) {
            // Per-operation callback, created once and reused.
            if ((this.UpdateSalesFulfillmentOrderOperationCompleted == null)) {
                this.UpdateSalesFulfillmentOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesFulfillmentOrderOperationCompleted);
            }
            // Result arrives via UpdateSalesFulfillmentOrderCompleted on the captured
            // synchronization context.
            this.InvokeAsync("UpdateSalesFulfillmentOrder", new object[] {
                        salesFulfillmentOrder,
                        context,
                        policy}, this.UpdateSalesFulfillmentOrderOperationCompleted, userState);
        }
        
        private void OnUpdateSalesFulfillmentOrderOperationCompleted(object arg) {
            // Event is raised only when someone subscribed.
            if ((this.UpdateSalesFulfillmentOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers must inspect Error to learn whether the update failed.
                this.UpdateSalesFulfillmentOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes the same SalesQuote type as CreateSalesQuote but sends it under the
        /// UpdateSalesQuote action, so the server applies it to an existing quote rather than
        /// creating one.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesQuote", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesQuote(SalesQuote salesQuote, Context context, Policy policy) {
            // The name string is "UpdateSalesQuote", not the create name, which keeps the two
            // quote operations bound to their own attributes.
            this.Invoke("UpdateSalesQuote", new object[] {
                    salesQuote,
                    context,
                    policy});
        }
        
        public void UpdateSalesQuoteAsync(SalesQuote salesQuote, Context context, Policy policy) {
            // Passes null as the token.
            this.UpdateSalesQuoteAsync(salesQuote, context, policy, null);
        }
        
        public void UpdateSalesQuoteAsync(SalesQuote salesQuote, Context context, Policy policy, object userState) {
            // Uses a callback field distinct from the create-quote one, so create and update
            // completions raise different events.
            if ((this.UpdateSalesQuoteOperationCompleted == null)) {
                this.UpdateSalesQuoteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesQuoteOperationCompleted);
            }
            // Non-blocking update of a quote.
            this.InvokeAsync("UpdateSalesQuote", new object[] {
                        salesQuote,
                        context,
                        policy}, this.UpdateSalesQuoteOperationCompleted, userState);
        }
        
        private void OnUpdateSalesQuoteOperationCompleted(object arg) {
            // A missing subscriber causes the completion to be discarded.
            if ((this.UpdateSalesQuoteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Only status information is forwarded to handlers.
                this.UpdateSalesQuoteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Update form of the hold setup operation; same payload type as the create call, different
        /// action.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateSalesProcessHoldSetup", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateSalesProcessHoldSetup(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy) {
            // Synchronous round trip; failures surface as exceptions.
            this.Invoke("UpdateSalesProcessHoldSetup", new object[] {
                    salesProcessHoldSetup,
                    context,
                    policy});
        }
        
        public void UpdateSalesProcessHoldSetupAsync(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy) {
            // Token-free overload.
            this.UpdateSalesProcessHoldSetupAsync(salesProcessHoldSetup, context, policy, null);
        }
        
        public void UpdateSalesProcessHoldSetupAsync(SalesProcessHoldSetup salesProcessHoldSetup, Context context, Policy policy, object userState) {
            // Lazily builds this operation's callback.
            if ((this.UpdateSalesProcessHoldSetupOperationCompleted == null)) {
                this.UpdateSalesProcessHoldSetupOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSalesProcessHoldSetupOperationCompleted);
            }
            // Queues the update; completion is reported through
            // UpdateSalesProcessHoldSetupCompleted.
            this.InvokeAsync("UpdateSalesProcessHoldSetup", new object[] {
                        salesProcessHoldSetup,
                        context,
                        policy}, this.UpdateSalesProcessHoldSetupOperationCompleted, userState);
        }
        
        private void OnUpdateSalesProcessHoldSetupOperationCompleted(object arg) {
            // Skips the event when unsubscribed.
            if ((this.UpdateSalesProcessHoldSetupCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards error, cancellation flag and token.
                this.UpdateSalesProcessHoldSetupCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Delete operations send only a SalesDocumentKey that identifies the document, not the
        /// document itself; the key is the first wrapped element.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DeleteSalesOrder(SalesDocumentKey key, Context context, Policy policy) {
            // The same key type serves every delete in this proxy; which kind of document is
            // removed depends solely on the operation name and action URI.
            this.Invoke("DeleteSalesOrder", new object[] {
                    key,
                    context,
                    policy});
        }
        
        public void DeleteSalesOrderAsync(SalesDocumentKey key, Context context, Policy policy) {
            // Null token passed on.
            this.DeleteSalesOrderAsync(key, context, policy, null);
        }
        
        public void DeleteSalesOrderAsync(SalesDocumentKey key, Context context, Policy policy, object userState) {
            // Delete-order callback created once.
            if ((this.DeleteSalesOrderOperationCompleted == null)) {
                this.DeleteSalesOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSalesOrderOperationCompleted);
            }
            // Queues the delete; success is indicated only by a null Error in the completion
            // event.
            this.InvokeAsync("DeleteSalesOrder", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSalesOrderOperationCompleted, userState);
        }
        
        private void OnDeleteSalesOrderOperationCompleted(object arg) {
            // No subscriber means a failed delete goes unnoticed.
            if ((this.DeleteSalesOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers receive no confirmation data beyond Error and Cancelled.
                this.DeleteSalesOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes a sales invoice identified by key.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesInvoice", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DeleteSalesInvoice(SalesDocumentKey key, Context context, Policy policy) {
            // Blocks until the delete is acknowledged or a fault is thrown.
            this.Invoke("DeleteSalesInvoice", new object[] {
                    key,
                    context,
                    policy});
        }
        
        public void DeleteSalesInvoiceAsync(SalesDocumentKey key, Context context, Policy policy) {
            // Forwards with null userState.
            this.DeleteSalesInvoiceAsync(key, context, policy, null);
        }
        
        public void DeleteSalesInvoiceAsync(SalesDocumentKey key, Context context, Policy policy, object userState) {
            // Per-operation callback for invoice deletes.
            if ((this.DeleteSalesInvoiceOperationCompleted == null)) {
                this.DeleteSalesInvoiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSalesInvoiceOperationCompleted);
            }
            // Same argument order as the synchronous delete.
            this.InvokeAsync("DeleteSalesInvoice", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSalesInvoiceOperationCompleted, userState);
        }
        
        private void OnDeleteSalesInvoiceOperationCompleted(object arg) {
            // The event is raised only if handlers are attached.
            if ((this.DeleteSalesInvoiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Reports completion status only.
                this.DeleteSalesInvoiceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes a sales return identified by key.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesReturn", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DeleteSalesReturn(SalesDocumentKey key, Context context, Policy policy) {
            // Synchronous delete; the method has no result to return.
            this.Invoke("DeleteSalesReturn", new object[] {
                    key,
                    context,
                    policy});
        }
        
        public void DeleteSalesReturnAsync(SalesDocumentKey key, Context context, Policy policy) {
            // Null token overload.
            this.DeleteSalesReturnAsync(key, context, policy, null);
        }
        
        public void DeleteSalesReturnAsync(SalesDocumentKey key, Context context, Policy policy, object userState) {
            // Creates the return-delete callback on first use.
            if ((this.DeleteSalesReturnOperationCompleted == null)) {
                this.DeleteSalesReturnOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSalesReturnOperationCompleted);
            }
            // Asynchronous delete of a return.
            this.InvokeAsync("DeleteSalesReturn", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSalesReturnOperationCompleted, userState);
        }
        
        private void OnDeleteSalesReturnOperationCompleted(object arg) {
            // Unsubscribed completions are ignored.
            if ((this.DeleteSalesReturnCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Copies status fields into the general event argument type.
                this.DeleteSalesReturnCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes a sales backorder identified by key.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesBackorder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DeleteSalesBackorder(SalesDocumentKey key, Context context, Policy policy) {
            // Blocks until the server replies.
            this.Invoke("DeleteSalesBackorder", new object[] {
                    key,
                    context,
                    policy});
        }
        
        public void DeleteSalesBackorderAsync(SalesDocumentKey key, Context context, Policy policy) {
            // Passes null for userState.
            this.DeleteSalesBackorderAsync(key, context, policy, null);
        }
        
        public void DeleteSalesBackorderAsync(SalesDocumentKey key, Context context, Policy policy, object userState) {
            // Backorder-delete callback, built once.
            if ((this.DeleteSalesBackorderOperationCompleted == null)) {
                this.DeleteSalesBackorderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSalesBackorderOperationCompleted);
            }
            // Queues the backorder delete.
            this.InvokeAsync("DeleteSalesBackorder", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSalesBackorderOperationCompleted, userState);
        }
        
        private void OnDeleteSalesBackorderOperationCompleted(object arg) {
            // Skips raising when unsubscribed.
            if ((this.DeleteSalesBackorderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards Error, Cancelled and UserState.
                this.DeleteSalesBackorderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes a sales fulfillment order identified by key.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/DeleteSalesFulfillmentOrder", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DeleteSalesFulfillmentOrder(SalesDocumentKey key, Context context, Policy policy) {
            // Synchronous; faults become exceptions here.
            this.Invoke("DeleteSalesFulfillmentOrder", new object[] {
                    key,
                    context,
                    policy});
        }
        
        public void DeleteSalesFulfillmentOrderAsync(SalesDocumentKey key, Context context, Policy policy) {
            // Null token overload.
            this.DeleteSalesFulfillmentOrderAsync(key, context, policy, null);
        }
        
        public void DeleteSalesFulfillmentOrderAsync(SalesDocumentKey key, Context context, Policy policy, object userState) {
            // Callback for fulfillment-order deletes, created lazily.
            if ((this.DeleteSalesFulfillmentOrderOperationCompleted == null)) {
                this.DeleteSalesFulfillmentOrderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteSalesFulfillmentOrderOperationCompleted);
            }
            // Queues the fulfillment-order delete.
            this.InvokeAsync("DeleteSalesFulfillmentOrder", new object[] {
                        key,
                        context,
                        policy}, this.DeleteSalesFulfillmentOrderOperationCompleted, userState);
        }
        
        private void OnDeleteSalesFulfillmentOrderOperationCompleted(object arg) {
            // Completion is dropped without a subscriber.
            if ((this.DeleteSalesFulfillmentOrderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status-only completion event.
                this.DeleteSalesFulfillmentOrderCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Customer-side operations start here; they keep the same three-argument shape, with a
        /// CorporateAccount as the payload element.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateCorporateAccount", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void CreateCorporateAccount(CorporateAccount corporateAccount, Context context, Policy policy) {
            // Blocks until the account creation is acknowledged or a fault is thrown.
            this.Invoke("CreateCorporateAccount", new object[] {
                    corporateAccount,
                    context,
                    policy});
        }
        
        public void CreateCorporateAccountAsync(CorporateAccount corporateAccount, Context context, Policy policy) {
            // Forwards a null token.
            this.CreateCorporateAccountAsync(corporateAccount, context, policy, null);
        }
        
        public void CreateCorporateAccountAsync(CorporateAccount corporateAccount, Context context, Policy policy, object userState) {
            // Corporate-account creation callback, created once per proxy.
            if ((this.CreateCorporateAccountOperationCompleted == null)) {
                this.CreateCorporateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCorporateAccountOperationCompleted);
            }
            // Queues the creation request.
            this.InvokeAsync("CreateCorporateAccount", new object[] {
                        corporateAccount,
                        context,
                        policy}, this.CreateCorporateAccountOperationCompleted, userState);
        }
        
        private void OnCreateCorporateAccountOperationCompleted(object arg) {
            // Skips the event when unsubscribed, which hides any failure.
            if ((this.CreateCorporateAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Handlers get no generated identifiers back, only completion status.
                this.CreateCorporateAccountCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates a customer from the supplied Customer object.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateCustomer", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void CreateCustomer(Customer customer, Context context, Policy policy) {
            // Synchronous creation; the caller waits for the server's answer.
            this.Invoke("CreateCustomer", new object[] {
                    customer,
                    context,
                    policy});
        }
        
        public void CreateCustomerAsync(Customer customer, Context context, Policy policy) {
            // Null userState overload.
            this.CreateCustomerAsync(customer, context, policy, null);
        }
        
        public void CreateCustomerAsync(Customer customer, Context context, Policy policy, object userState) {
            // Customer-creation callback, built on the first asynchronous call.
            if ((this.CreateCustomerOperationCompleted == null)) {
                this.CreateCustomerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCustomerOperationCompleted);
            }
            // Non-blocking customer creation.
            this.InvokeAsync("CreateCustomer", new object[] {
                        customer,
                        context,
                        policy}, this.CreateCustomerOperationCompleted, userState);
        }
        
        private void OnCreateCustomerOperationCompleted(object arg) {
            // No subscriber means the outcome is discarded.
            if ((this.CreateCustomerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Forwards error, cancellation and token to handlers.
                this.CreateCustomerCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Creates a customer address; the parameter is named address, but on the wire it is still
        /// the first wrapped element of the request.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/CreateCustomerAddress", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void CreateCustomerAddress(CustomerAddress address, Context context, Policy policy) {
            // Blocks until the address creation completes or faults.
            this.Invoke("CreateCustomerAddress", new object[] {
                    address,
                    context,
                    policy});
        }
        
        public void CreateCustomerAddressAsync(CustomerAddress address, Context context, Policy policy) {
            // Passes null as the token.
            this.CreateCustomerAddressAsync(address, context, policy, null);
        }
        
        public void CreateCustomerAddressAsync(CustomerAddress address, Context context, Policy policy, object userState) {
            // Address-creation callback, created lazily.
            if ((this.CreateCustomerAddressOperationCompleted == null)) {
                this.CreateCustomerAddressOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCustomerAddressOperationCompleted);
            }
            // Queues the address creation.
            this.InvokeAsync("CreateCustomerAddress", new object[] {
                        address,
                        context,
                        policy}, this.CreateCustomerAddressOperationCompleted, userState);
        }
        
        private void OnCreateCustomerAddressOperationCompleted(object arg) {
            // Completion is ignored when unsubscribed.
            if ((this.CreateCustomerAddressCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Status-only notification for address creation.
                this.CreateCustomerAddressCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Update counterpart of CreateCorporateAccount, sending the whole account object under its
        /// own action URI.
        /// </summary>
        [SoapDocumentMethodAttribute("http://schemas.microsoft.com/dynamics/gp/2006/01/UpdateCorporateAccount", RequestNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", ResponseNamespace="http://schemas.microsoft.com/dynamics/gp/2006/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void UpdateCorporateAccount(CorporateAccount corporateAccount, Context context, Policy policy) {
            // Synchronous update; failures surface as exceptions.
            this.Invoke("UpdateCorporateAccount", new object[] {
                    corporateAccount,
                    context,
                    policy});
        }
        
        public void UpdateCorporateAccountAsync(CorporateAccount corporateAccount, Context context, Policy policy) {
            // Forwards with null userState.
            this.UpdateCorporateAccountAsync(corporateAccount, context, policy, null);
        }
        
        public void UpdateCorporateAccountAsync(CorporateAccount corporateAccount, Context context, Policy policy, object userState) {
            // Binds the stored callback to OnUpdateCorporateAccountOperationCompleted on first use
            // and reuses it afterwards.
            if ((this.UpdateCorporateAccountOperationCompleted == null)) {
                this.UpdateCorporateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateCorporateAccountOperationCompleted);
            }
            // Queues the account update; its outcome is delivered through the stored callback
            // rather than returned here.
            this.InvokeAsync("UpdateCorporateAccount", new object[] {
                        corporateAccount,
                        context,
                        policy}, this.UpdateCorporateAccountOperationCompleted, userState);
        }
    }
}
